using System.Threading;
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
            Assert.False(mail.IsEmailFormatEnable);
            mail.UserEmailAddress = "a@b@c";
            Assert.False(mail.IsEmailFormatEnable);
            mail.UserEmailAddress = "user@example.com";
            Assert.True(mail.IsEmailFormatEnable);
        }

        [Fact]
        public void UnreachableServerEndsWithSendNotOk()
        {
            SupportMail mail = new SupportMail { UserEmailAddress = "user@example.com", Subject = "s", StdBody = "b" };
            ManualResetEvent finished = new ManualResetEvent(false);
            mail.SendFinished = delegate { finished.Set(); return true; };
            mail.StartSendMail();
            Assert.True(finished.WaitOne(30000));
            Assert.False(mail.SendOK);
            Assert.NotEqual("", mail.ErrorMessage);
        }
    }
}
