/*
 * Holds one shared status message and progress value. Callers set them with RequestMessage, while
 * Worker loops until StopListen is set. Every 100 ms it hands both to UpdateMessage and moves the
 * progress toward NextProgressValue by AutoStep. Init clears the message and progress fields and
 * lets the loop run again.
 */
using System.Threading;
using aeroLang;

namespace beltaRia
{
	public class MessageListener
	{
		//! The message delegate prototyp
		public delegate void DUpdateMessage(string message, int progressValue);

		private static MessageListener mInstance;
		private string m_strMessage;

		private int m_nProgressValue = 0;
		public string Message
		{ get { return m_strMessage; } set { m_strMessage = value; } }
		public int ProgressValue
		{ get { return m_nProgressValue; } set { m_nProgressValue = value; } }

		private int m_nNextProgressValue = 1;
		public int NextProgressValue
		{ get { return m_nNextProgressValue; } set { m_nNextProgressValue = value; } }

		private int m_nAutoStep = 1;
		public int AutoStep
		{ get { return m_nAutoStep; } set { m_nAutoStep = value; } }

		private volatile bool m_bStopListen = false;

		public bool StopListen
		{ get { return m_bStopListen; } set { m_bStopListen = value; } }

		//! Prototype for UpdateMessage callback
		public DUpdateMessage UpdateMessage;

		public void RequestMessage(string message, int progressValue, int autoStep, int nextProgressValue)
		{
			// The message "old" keeps the current text and changes only the progress fields; any
			// other key is translated, and a "$UNDEFINED" result shows as an empty message.
			if ("old" != message)
			{
				message = MultiLanguageProvider.Instance.GetValue("MP", message);
				Message = (message == "$UNDEFINED" ? "" : message);
			}
			// locked with the worker's step, so a new value is not overwritten by old value + step
			lock (this)
			{
				ProgressValue = progressValue;
				NextProgressValue = nextProgressValue;
				AutoStep = autoStep;
			}
		}

		private MessageListener()
		{
		}

		//! Ready to listen again, from an empty message.
		public void Init()
		{
			Reset();
			m_bStopListen = false;
		}

		public void Reset()
		{
			Message = "";
			ProgressValue = 0;
			NextProgressValue = 1;
			AutoStep = 1;
		}

		public static MessageListener Instance
		{
			get
			{
				if (mInstance == null)
				{
					mInstance = new MessageListener();
				}
				return mInstance;
			}
		}
		
		public void Worker()
		{
			while (!m_bStopListen)
			{
				Thread.Sleep(100);
				if (null != UpdateMessage)
				{
					UpdateMessage(Message, ProgressValue);
				}
				lock (this)
				{
					// Progress rises by AutoStep while below the target, so it can pass it: from
					// 10 with step 3 and target 20 it shows 10, 13, 16, 19, then 22 and stays
					// there.
					if (ProgressValue < NextProgressValue)
					{
						ProgressValue += m_nAutoStep;
					}
				}
			}
		}
	}
}
