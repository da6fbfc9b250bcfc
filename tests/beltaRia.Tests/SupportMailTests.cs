using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using aeroLang;
using garneRix.DataModel;
using Xunit;

namespace beltaRia.Tests
{
    public class SupportMailTests
    {
        [Fact]
        public void EmailFormatNeedsOneAt()
        {
            SupportMail mail = new SupportMail();
            mail.UserEmailAddress = "user.example.com";
            // Rejected because it has no '@'.
            Assert.False(mail.IsEmailFormatEnable);
            mail.UserEmailAddress = "a@b@c";
            // Two '@' are rejected as well, so exactly one is needed.
            Assert.False(mail.IsEmailFormatEnable);
            mail.UserEmailAddress = "user@example.com";
            Assert.True(mail.IsEmailFormatEnable);
        }

        private static SupportMail Send()
        {
            Languages.Init();
            // filled as ActivationHistoryDialog fills it
            SupportMail mail = new SupportMail();
            mail.Info = MultiLanguageProvider.Instance.GetValue("MP", "id_mailer_reset_act_info");
            mail.UserName = "Jane Doe";
            mail.UserEmailAddress = "user@example.com";
            mail.Subject = "Reset Activation Telrebex-Launcher";
            mail.StdBody = "Product: Sample";
            // StartSendMail returns before sending ends, so completion is signalled through this
            // event.
            ManualResetEvent finished = new ManualResetEvent(false);
            mail.SendFinished = delegate { finished.Set(); return true; };
            mail.StartSendMail();
            // Waits at most 30 seconds, so a send that never finishes fails the test instead of
            // hanging it.
            Assert.True(finished.WaitOne(30000));
            return mail;
        }

        // Both cases use the server of the settings (localhost:2525), so they run one after the other.
        [Fact]
        public void MailReachesTheStandInAndFailsWhenItIsStopped()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string script = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory,
                "../../../../../stubs/SmtpStandIn/smtp_standin.py");
            Process server = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\" 2525 \"" + folder + "\"")
                { UseShellExecute = false });
            try
            {
                // Polls up to 100 times, 100 ms apart (about 10 seconds), until port 2525 accepts
                // a connection. If it never does, the send assertion below fails.
                for (int i = 0; i < 100 && !Listening(); i++)
                    Thread.Sleep(100);
                SupportMail mail = Send();
                Assert.True(mail.SendOK, mail.ErrorMessage);
                // Reads the first .eml file in the folder.
                string text = File.ReadAllText(Directory.GetFiles(folder, "*.eml")[0]);
                Assert.Contains("user@example.com", text);
                Assert.Contains("Subject: Reset Activation Telrebex-Launcher", text);
                Assert.Contains("Jane Doe", text);
                Assert.Contains("Product: Sample", text);
            }
            finally
            {
                // Runs in finally so the server stops even after a failed assertion. WaitForExit
                // makes sure the port is closed before the second send.
                server.Kill();
                server.WaitForExit();
            }

            // With nothing on port 2525, the send must report failure with a non-empty error
            // message.
            SupportMail failed = Send();
            Assert.False(failed.SendOK);
            Assert.NotEqual("", failed.ErrorMessage);
        }

        /// <summary>
        /// A successful TCP connect counts as listening. The using block closes the connection at
        /// once.
        /// </summary>
        private static bool Listening()
        {
            try
            {
                using (new TcpClient("localhost", 2525))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
