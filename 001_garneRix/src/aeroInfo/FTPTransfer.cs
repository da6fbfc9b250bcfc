using System.Windows.Forms;
using aeroWeb.Proxy;


namespace aeroInfo
{
	public class FTPTransfer
	{
		public FTPTransfer()
		{


		}
	}
}
