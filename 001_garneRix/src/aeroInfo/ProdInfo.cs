using System.IO;
using garneRix.DataModel;
using aeroManager;

namespace aeroInfo
{
    /// <summary>
    /// Finds the product info of the shop's products: a product has its info when the file
    /// ProdInfo.zip stands in its product folder or its info zip can be downloaded.
    /// </summary>
    public class ProdInfo
    {
        public const string InfoFileName = "ProdInfo.zip";

        private ShopModel m_shopModel = null;
        private WebTransfer m_webTransfer = new WebTransfer();

        public DRequestMessage RequestMessage;

        public bool Init(ShopModel in_shopModel)
        {
            m_shopModel = in_shopModel;
            return m_shopModel != null && m_webTransfer.InitTmpDownloadDir();
        }

        // at start: the info of every product
        public void InitProdInfos()
        {
            foreach (ShopElement cat in m_shopModel.Elements)
            {
                foreach (ShopElement prod in cat.SubElements)
                {
                    if (prod is ShopProduct)
                    {
                        UpdateProdInfo((ShopProduct)prod);
                    }
                }
            }
        }

        public void UpdateProdInfo(ShopProduct in_prod)
        {
            in_prod.IsFindProductInfos = File.Exists(Path.Combine(in_prod.ProductPath, InfoFileName))
                || m_webTransfer.TryDownloadProdInfoZipFile(in_prod.ProductName);
        }

        // work thread of MainWindow's "update product information"
        public void UpdateProductRegKeys()
        {
            if (RequestMessage != null)
            {
                RequestMessage("id_update_product_infos", 0, 1, 100);
            }
            InitProdInfos();
            if (RequestMessage != null)
            {
                RequestMessage("old", 100, 1, 100);
            }
        }
    }
}
