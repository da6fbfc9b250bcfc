using System.IO;
using aeroInfo;
using Xunit;

namespace beltaRia.Tests
{
    public class UpdateLauncherTests
    {
        private static bool CheckLocal(params string[] downloadedFiles)
        {
            string oldDir = Directory.GetCurrentDirectory();
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "Downloads"));
            foreach (string file in downloadedFiles)
                File.WriteAllText(Path.Combine(dir, "Downloads", file), "");
            try
            {
                // Downloads is given relative to the current directory, so this makes it resolve
                // inside the temporary folder.
                Directory.SetCurrentDirectory(dir);
                UpdateLauncher launcher = new UpdateLauncher();
                launcher.Init("1.0.0.2");
                bool found = launcher.CheckLocalVersionUpdate();
                if (found)
                    Assert.Equal("1.0.0.3", launcher.NewDotVersion);
                // Older setups are deleted, an empty folder goes with them.
                Assert.Equal(!found, !Directory.Exists(Path.Combine(dir, "Downloads")));
                return found;
            }
            finally
            {
                // The current directory is process-wide, so it is restored even when an assertion
                // fails.
                Directory.SetCurrentDirectory(oldDir);
            }
        }

        [Fact]
        public void NewerSetupInDownloadsIsFoundAndOlderOnesNot()
        {
            Assert.True(CheckLocal("XX_LAUNCHER_V1001.exe", "XX_LAUNCHER_V1003.exe"));
            Assert.False(CheckLocal("XX_LAUNCHER_V1001.exe", "XX_LAUNCHER_V1002.exe"));
            // fewer digits, older version: 999 before 1002
            Assert.False(CheckLocal("XX_LAUNCHER_V999.exe"));
        }

        [Fact]
        public void SearchWithNothingReachableEndsNotReached()
        {
            UpdateLauncher launcher = new UpdateLauncher();
            launcher.Init("1.0.0.2");
            // With no update server reachable, the version check reports false.
            Assert.False(launcher.CheckNewVersioNr());
            // A user break keeps the failed download from showing its message.
            UpdateLauncher.IsUserBreakSearchForUpdate = true;
            launcher.TryDownloadNewVersion();
            // After the failed download, the version stays "-1" and no file name is set.
            Assert.Equal("-1", launcher.NewVersion);
            Assert.Equal("", launcher.NewVersionFileName);
        }
    }
}
