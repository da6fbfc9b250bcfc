/*
 * Holds a support mail's fields and sends the mail over SMTP on a background thread. StartSendMail
 * runs SendMail on a new Thread. SendMail reads the recipient, host and port from appSettings,
 * with fallbacks for each, then sends the mail. It sets SendOK or ErrorMessage and then invokes
 * SendFinished on that worker thread, not on the caller's. UserEmailAddress raises change
 * notifications for itself and for IsEmailFormatEnable.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Threading;

namespace garneRix.DataModel
{
    /// <summary>
    /// A mail to the support, edited in MailForm/SupportEmailCtrl. StartSendMail sends it on its
    /// own thread with SmtpClient to the host and port of the settings SupportMailHost,
    /// SupportMailPort and SupportMailTo, then sets SendOK and calls SendFinished.
    /// </summary>
    public class SupportMail : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public DelSendFinished SendFinished;

        private Thread m_sendThread = null;

        public string Info { get; set; }
        public string UserName { get; set; }
        public string Subject { get; set; }
        public string StdBody { get; set; }
        public string ErrorMessage { get; private set; }
        public bool SendOK { get; private set; }

        private string m_strUserEmailAddress = "";
        public string UserEmailAddress
        {
            get { return m_strUserEmailAddress; }
            set
            {
                // Null becomes "" so the regex in IsEmailFormatEnable is never handed null, on
                // which Regex.IsMatch throws.
                m_strUserEmailAddress = value ?? "";
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("UserEmailAddress"));
                    // IsEmailFormatEnable is computed from this field, so bound views are told to
                    // re-read it as well.
                    PropertyChanged(this, new PropertyChangedEventArgs("IsEmailFormatEnable"));
                }
            }
        }

        // one '@' between a name and a domain, no blanks
        public bool IsEmailFormatEnable
        {
            get { return Regex.IsMatch(m_strUserEmailAddress, @"^[^@\s]+@[^@\s]+$"); }
        }

        public SupportMail()
        {
            Info = "";
            UserName = "";
            Subject = "";
            StdBody = "";
            ErrorMessage = "";
        }

        public void StartSendMail()
        {
            // Each call makes a new thread and overwrites m_sendThread, so StopSendMailThread
            // reaches only the latest one.
            m_sendThread = new Thread(SendMail);
            m_sendThread.Start();
        }

        public void StopSendMailThread()
        {
            if (m_sendThread != null && m_sendThread.IsAlive)
            {
                // Abort raises ThreadAbortException inside SendMail, which the catch rethrows, so
                // SendFinished is not called for an aborted send.
                m_sendThread.Abort();
            }
        }

        private void SendMail()
        {
            // Reset first, so a repeated send that fails does not keep an earlier true.
            SendOK = false;
            try
            {
                // Missing settings fall back to localhost and port 2525. A port setting that is
                // not a number makes Convert.ToInt32 throw, which ends in ErrorMessage.
                string strTo = ConfigurationManager.AppSettings["SupportMailTo"] ?? "support@localhost";
                // An empty UserEmailAddress makes the MailMessage constructor throw, so that case
                // also ends in ErrorMessage rather than a send.
                using (MailMessage mail = new MailMessage(UserEmailAddress, strTo))
                using (SmtpClient client = new SmtpClient(ConfigurationManager.AppSettings["SupportMailHost"] ?? "localhost",
                    Convert.ToInt32(ConfigurationManager.AppSettings["SupportMailPort"] ?? "2525")))
                {
                    mail.Subject = Subject;
                    // The body is Info, then UserName on its own line, then a blank line and
                    // StdBody.
                    mail.Body = Info + "\r\n" + UserName + "\r\n\r\n" + StdBody;
                    client.Send(mail);
                }
                SendOK = true;
            }
            catch (Exception ex)
            {
                if (ex is ThreadAbortException)
                {
                    throw;
                }
                ErrorMessage = ex.Message;
            }
            // Called after a success and after an ordinary failure alike; handlers tell them apart
            // by SendOK.
            if (SendFinished != null)
            {
                SendFinished();
            }
        }
    }
}
