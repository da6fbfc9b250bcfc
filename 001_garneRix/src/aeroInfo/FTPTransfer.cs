/*
 * Declares an empty class whose constructor does no work.
 */
using System.Windows.Forms;


namespace aeroInfo
{
	public class FTPTransfer
	{
		public FTPTransfer()
		{


		}
	}
}
