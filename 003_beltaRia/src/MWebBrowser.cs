/*
 * A Windows Forms WebBrowser that silences script errors. It sets ScriptErrorsSuppressed and,
 * after each document completes, brings itself to the front, takes focus and marks every error
 * from the page's window as handled.
 */
using WebBrowser = System.Windows.Forms.WebBrowser;
using System.Windows.Forms;

namespace beltaRia
{
    public class MWebBrowser : WebBrowser
    {
        public string m_strOldUrl;

        public MWebBrowser()
            : base()
        {
            base.Name = "MWebBrowser";
            this.SuppressScriptErrorsOnly();
        }

        private void SuppressScriptErrorsOnly()
        {
            this.ScriptErrorsSuppressed = true;
            this.DocumentCompleted +=
                new WebBrowserDocumentCompletedEventHandler(
                    browser_DocumentCompleted);
        }

        void browser_DocumentCompleted(object sender,
            WebBrowserDocumentCompletedEventArgs e)
        {
            this.BringToFront();
            this.Focus();
            ((System.Windows.Forms.WebBrowser)sender).Document.Window.Error +=
                new HtmlElementErrorEventHandler(Window_Error);
        }

        void Window_Error(object sender, HtmlElementErrorEventArgs e)
        {
            // Marking the error handled stops the browser from showing its own script error
            // dialog.
            e.Handled = true;
        }
    }
}
