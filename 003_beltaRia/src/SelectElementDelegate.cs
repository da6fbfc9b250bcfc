/*
 * Callback signature that receives one ShopElement from the garneRix data model.
 */
using garneRix.DataModel;

namespace beltaRia {
    public delegate void SelectElementDelegate(ShopElement in_shopElement);
}
