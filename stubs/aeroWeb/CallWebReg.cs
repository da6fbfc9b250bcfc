/*
 * Stand-in for the licence server's client, which can't be had. Every call is answered as
 * refused: no activation key (TestKey ""), removal not accepted (TestRemRet "0"), and no
 * activation count (TestActCount "-1", which the dialogs leave unstored). It never lets a
 * product pass the licence check.
 */
namespace aeroWeb
{
    public class CallWebReg
    {
        public const string RefusedText = "Activation refused: the licence server is not available.";

        private SActivationData m_data = null;

        public string TestKey = "";
        public string TestRet = "";
        public string TestActCount = "";
        public string TestRemRet = "";

        public void Init(SActivationData in_data)
        {
            m_data = in_data;
            TestKey = "";
            TestRet = "";
            TestActCount = "";
            TestRemRet = "";
        }

        // Activation request for the data given to Init.
        public void TestCall()
        {
            TestKey = "";
            TestRet = RefusedText;
            TestActCount = "-1";
        }

        // Removal request for the data given to Init.
        public void RemoveCall()
        {
            TestRemRet = "0";
            TestActCount = "-1";
        }
    }
}
