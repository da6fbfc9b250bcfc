using beltaRia;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Web;

namespace aeroManager
{
    public class MWorkThreadManager
    {
        private MessageListener.DUpdateMessage refUpdateMessage;
        public DBreakThreadMessage refBreakThreadMessage;
        public DBreakThreadMessage BreakThreadMessage;
        private ThreadStart ThreadFunc;
        private bool m_bBreak;
        public bool IsBreak
        {
            get
            {
                return m_bBreak;
            }
            set
            {
                m_bBreak = value;
            }
        }

        public bool DummyBreakThreadMessage(bool in_bThreadFinished)
        {
            return false;
        }

        public MWorkThreadManager()
        {
            BreakThreadMessage += DummyBreakThreadMessage;
        }

        public void AddBreakThreadMessage(DBreakThreadMessage in_BreakWorkThreadMessage)
        {
            refBreakThreadMessage = in_BreakWorkThreadMessage;
        }
        
        public DRequestMessage GetRequestMessage()
        {
            return new DRequestMessage(MessageListener.Instance.RequestMessage);
        }

        public void AddUpdateMessage(MessageListener.DUpdateMessage in_UpdateMessage)
        {
            refUpdateMessage = in_UpdateMessage;
        }

        public void SetThreadFunc(ThreadStart in_ThreadFunc)
        {
            ThreadFunc = in_ThreadFunc;
        }

        public void Init()
        {
            Reset();
            BreakThreadMessage += refBreakThreadMessage;
            MessageListener.Instance.UpdateMessage = refUpdateMessage;
            MessageListener.Instance.Init();
        }

        public void Reset()
        {
            BreakThreadMessage -= refBreakThreadMessage;
            MessageListener.Instance.UpdateMessage -= refUpdateMessage;
            MessageListener.Instance.Reset();
        }

        public void Go()
        {
            Init();

            Thread threadImportItems = new Thread(ThreadFunc);

            threadImportItems.Start();
            while((threadImportItems.ThreadState & ThreadState.Unstarted) != 0) ;

            Thread threadListener = new Thread(MessageListener.Instance.Worker);
            threadListener.Start();
            while(!threadListener.IsAlive) ;
            while (threadImportItems.IsAlive)
            {
                Thread.Sleep(100);
                if(BreakThreadMessage(false))
                {
                    m_bBreak = true;
                    break;
                }
            }
            
            MessageListener.Instance.StopListen = true;
            if (!m_bBreak)
            {
                BreakThreadMessage(true);
            }

            threadImportItems.Abort();
            threadListener.Abort();

            threadImportItems.Join();
            threadListener.Join();

            Thread.Sleep(10);
            Reset();
        }
    }
}
