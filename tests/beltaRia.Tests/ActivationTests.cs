/*
 * Checks that CallWebReg refuses activation and removal and that MAeroStyle rejects a key. It also
 * checks that MCryptRSA round-trips text through an encrypted file and gives "" for a missing one.
 */
using aeroCrypt;
using aeroWeb;
using System.IO;
using Xunit;

namespace beltaRia.Tests
{
    public class ActivationTests
    {
        [Fact]
        public void LicenceServerRefusesActivationAndRemoval()
        {
            CallWebReg call = new CallWebReg();
            call.Init(new SActivationData { SerialNumber = "1234-5678", EmailAddress = "a@b.c" });
            call.TestCall();
            Assert.Equal("", call.TestKey);
            Assert.NotEqual("", call.TestRet);
            call.RemoveCall();
            Assert.NotEqual("1", call.TestRemRet);
            Assert.NotEqual("D", call.TestRemRet);
        }

        [Fact]
        public void StyleCheckLeavesProductNotActivated()
        {
            Assert.False(new garneRix.MAeroStyle(null).CheckActivationKey("Product", "4711"));
        }

        [Fact]
        public void EncryptedFileReadsBackAndMissingFileGivesEmpty()
        {
            string path = Path.GetTempFileName();
            // 450 + 14 = 464 characters, but 'ü' takes two bytes in UTF-8, so 465 bytes. These
            // split into plain blocks of 200, 200 and 65, giving three 256-byte cipher blocks (768
            // bytes), which tests the block loop.
            string text = new string('x', 450) + "<user>ü</user>";
            MCryptRSA rsa = new MCryptRSA();
            Assert.True(rsa.StringToEncryptFile(text, path));
            Assert.DoesNotContain("<user>", File.ReadAllText(path));
            Assert.Equal(text, rsa.EncryptFileToString(path));
            Assert.Equal("", rsa.EncryptFileToString(path + ".missing"));
        }
    }
}
