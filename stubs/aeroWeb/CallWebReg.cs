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

        public string TestKey = "";
        public string TestRet = "";
        public string TestActCount = "";
        public string TestRemRet = "";

        // The data is not sent anywhere: no server is asked.
        public void Init(SActivationData in_data)
        {
            TestKey = "";
            TestRet = "";
            TestActCount = "";
            TestRemRet = "";
        }

        // Activation request.
        public void TestCall()
        {
            TestKey = "";
            TestRet = RefusedText;
            TestActCount = "-1";
        }

        // Removal request.
        public void RemoveCall()
        {
            TestRemRet = "0";
            TestActCount = "-1";
        }
    }
}
