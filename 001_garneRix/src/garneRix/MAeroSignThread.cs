using System.Threading;
using System.IO;

namespace garneRix{
	public class MAeroSignThread{
		//--- members
		private Thread m_workerThread = null;
		private string m_strScenPath = null;


		public void StopThread(){
			if(m_workerThread != null){
				m_workerThread.Abort();
			}
		}

		//--- property scenery path
		public string ProdPath{
			get{
				return m_strScenPath;
			}
			set{
				m_strScenPath = value;
			}
		}

		/// <returns>true if the thread could start, false else</returns>
		public bool StartEncryptFiles(string in_strProdPath){
			m_strScenPath = in_strProdPath;
			//--- look if the directory exists
			if(!Directory.Exists(m_strScenPath)){
				return false;
			}

			//--- launch the sign thread
			m_workerThread = new Thread(new ThreadStart(EncryptFiles));
            m_workerThread.Priority = ThreadPriority.Lowest;
			m_workerThread.Start();
			
			do{
			}while((m_workerThread.ThreadState & ThreadState.Unstarted) != 0);		
			Thread.Sleep(10);
			
			return true;
		}


		/// <returns>true if the thread could start, false else</returns>
		public bool StartDecryptFiles(string in_strProdPath){
			m_strScenPath = in_strProdPath;
			//--- look if the directory exists
			if(!Directory.Exists(m_strScenPath)){
				return false;
			}
			
			//--- launch the sign thread
			m_workerThread = new Thread(new ThreadStart(DecryptFiles));
            m_workerThread.Priority = ThreadPriority.Lowest;
			m_workerThread.Start();
			
			do{
			}while((m_workerThread.ThreadState & ThreadState.Unstarted) != 0);		
			Thread.Sleep(10);
			
			return true;
		}


		private void EncryptFiles(){
			MAeroSignInterface mAeroSignInterface = new MAeroSignInterface();
			mAeroSignInterface.EncryptDirFiles (m_strScenPath);
		}

		private void DecryptFiles(){
			MAeroSignInterface mAeroSignInterface = new MAeroSignInterface();
			mAeroSignInterface.DecryptDirFiles (m_strScenPath);
		}
	}
}
