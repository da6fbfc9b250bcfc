using System.IO;
using garneRix.DataModel;
using aeroManager;

namespace aeroInfo
{
    /// <summary>
    /// Reads Product_Version_Update.txt (downloaded into the tmp folder) and marks each product
    /// whose article number it names with its new version.
    /// </summary>
    public class ProdUpdates
    {
        public const string UpdateFileName = "Product_Version_Update.txt";

        private ShopModel m_shopModel = null;
        private WebTransfer m_webTransfer = new WebTransfer();

        public DRequestMessage RequestMessage;

        public bool Init(ShopModel in_shopModel)
        {
            m_shopModel = in_shopModel;
            return m_shopModel != null && m_webTransfer.InitTmpDownloadDir();
        }

        // work thread of MainWindow's "check for product updates"
        public void CheckForProductUpdates()
        {
            if (RequestMessage != null)
            {
                RequestMessage("id_check_product_updates", 0, 1, 100);
            }
            string strFile = m_webTransfer.DownloadDir + "\\" + UpdateFileName;
            if (File.Exists(strFile))
            {
                foreach (string line in File.ReadAllLines(strFile))
                {
                    if (line.Trim() != "")
                    {
                        m_shopModel.FindArticleNumberAndSetNewVersion(new ProductVersionUpdate(line));
                    }
                }
            }
        }
    }
}
