using System.Net;
using System.Threading;
using quateNo;
using Xunit;

namespace beltaRia.Tests
{
    public class ConnectionTests : InternetConnectionEventListener
    {
        private readonly ManualResetEvent m_changed = new ManualResetEvent(false);

        void InternetConnectionEventListener.InternetConnectionChanged()
        {
            if (!InternetConnectionProvider.Instance.InternetConnection)
                m_changed.Set();
        }

        [Fact]
        public void NoConnectionIsReportedToTheListeners()
        {
            // Every request goes through a closed port on this machine, so the site is never reached.
            WebRequest.DefaultWebProxy = new WebProxy("http://localhost:9");
            InternetConnectionProvider provider = InternetConnectionProvider.Instance;
            provider.AddListener(this);
            // only a change is reported, so the connection is first taken as there
            provider.InternetConnection = true;
            try
            {
                Assert.False(provider.CheckPingTelrebex3());
                Assert.True(m_changed.WaitOne(30000));
                Assert.False(provider.InternetConnection);
            }
            finally
            {
                provider.RemoveListener(this);
                provider.Close();
            }
        }
    }
}
