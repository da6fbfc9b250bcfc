using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Net;

namespace quateNo
{
    public class InternetConnectionProvider
    {
        private static InternetConnectionProvider _instance;

        public static InternetConnectionProvider Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new InternetConnectionProvider();
                }
                return _instance;
            }
        }

        private Thread threadCheckInternetConnection;
        private bool m_bInternetConnection;

        private readonly List<WeakReference> _listeners =
            new List<WeakReference>();

        private bool m_bBreakCheckInternetConnectionThread = true;

        private InternetConnectionProvider()
        {
            StartCheckInternetConnectionWorkerThread();
        }

        public void Close()
        {
            IsBreakCheckInternetConnectionThread = true;
        }

        #region callback connections

        private void OnInternetConnectionChanged()
        {
            // the worker thread notifies while the UI thread adds and removes listeners
            WeakReference[] listeners;
            lock (_listeners) listeners = _listeners.ToArray();
            foreach (WeakReference wr in listeners)
            {
                InternetConnectionEventListener icel = (InternetConnectionEventListener)(wr.Target);
                if (icel == null)
                {
                    lock (_listeners) _listeners.Remove(wr);
                    continue;
                }

                icel.InternetConnectionChanged();
            }
        }

        #endregion

        #region add/remove listener

        public void AddListener(InternetConnectionEventListener listener)
        {
            var wr = new WeakReference(listener, true);
            lock (_listeners) _listeners.Add(wr);
        }

        public void RemoveListener(InternetConnectionEventListener listener)
        {
            lock (_listeners)
            {
                foreach (WeakReference wr in _listeners.ToArray())
                {
                    if (wr.Target == listener)
                    {
                        _listeners.Remove(wr);
                    }
                }
            }
        }

        #endregion

        public bool IsBreakCheckInternetConnectionThread
        {
            get { return m_bBreakCheckInternetConnectionThread; }
            set { m_bBreakCheckInternetConnectionThread = value; }
        }

        public bool InternetConnection
        {
            get { return m_bInternetConnection; }
            set { bool bChanged = m_bInternetConnection != value;
                m_bInternetConnection = value;
                if (bChanged)
                    OnInternetConnectionChanged();
            }
        }

        public bool CheckPingTelrebex3()
        {
            bool bStatus = false;
            try
            {
                WebRequest request = WebRequest.Create("https://www.ap-codes.net");
                request.Credentials = CredentialCache.DefaultCredentials;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Console.WriteLine(response.StatusDescription);
                response.Close();
                bStatus = true;
            }
            catch (WebException e)
            {
                bStatus = false;
            }
            return bStatus;
        }

        void CheckPingTelrebex2()
        {
            try
            {
                WebRequest request = WebRequest.Create("https://www.ap-codes.net");
                request.Credentials = CredentialCache.DefaultCredentials;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Console.WriteLine(response.StatusDescription);
                response.Close();
                InternetConnection = true;
            }
            catch (WebException e)
            {
                InternetConnection = false;
            }
        }


        public void StartCheckInternetConnectionWorkerThread()
        {
            threadCheckInternetConnection = new Thread(CheckInternetConnectionWorker);
            IsBreakCheckInternetConnectionThread = false;
            threadCheckInternetConnection.Start();

            do
            {
            } while (!threadCheckInternetConnection.IsAlive);
            Thread.Sleep(20);
        }

        public void CheckInternetConnectionWorker()
        {
            while(!IsBreakCheckInternetConnectionThread)
            {
                CheckPingTelrebex2();
                Thread.Sleep(1000);
            }
        }
    }
}
