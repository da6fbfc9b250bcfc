using System.Collections;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;

using aeroView;

using garneRix.DataModel;


namespace beltaRia
{
    /// <summary>
    /// We share here a generic tree control: TreeViewBase.
    /// We use this generic tree for our purpose: the Shop element
    /// tree above the shopping cart
    /// Cool: we can use WPF databinding
    /// Have Fun !
    /// </summary>
    public class ElementTree : TreeViewBase<ShopElement>
    {
        /// <summary>
        /// string key is the element name
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override string GetItemKey(ShopElement item)
        {
            // The element name serves as the node key, so two siblings with the same name may be
            // taken for one node.
            return item.ElementName;
        }

        /// <summary>
        /// Getting child items
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override ICollection<ShopElement> GetChildItems(ShopElement parent)
        {
            return parent.SubElements;
        }

        /// <summary>
        /// Getting parent item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override ShopElement GetParentItem(ShopElement item)
        {
            return item.ParentElement;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ElementTree()
        {
            // Any add or remove in a watched collection can change both counts, so they are
            // recounted on every change and never go stale between expand and collapse events.
            this.Monitor.MonitoredCollectionChanged += delegate
            {
                this.CountNodesAndCollections();
            };
        }

        #region Dependency Properties and CLR Wrappers
        /// <summary>
        /// TreeNodeCount as dependency property
        /// </summary>
        public static readonly DependencyProperty TreeNodeCountProperty =
            DependencyProperty.Register("TreeNodeCount", typeof(int), typeof(ElementTree),
            new FrameworkPropertyMetadata((int)-1));

        /// <summary>
        /// Counts the number of tree nodes.
        /// </summary>
        public int TreeNodeCount
        {
            get { return (int)GetValue(TreeNodeCountProperty); }
            set { this.SetValue(TreeNodeCountProperty, value); }
        }

        /// <summary>
        /// ObservedCollectionCount as dependency property
        /// </summary>
        public static readonly DependencyProperty ObservedCollectionCountProperty =
            DependencyProperty.Register("ObservedCollectionCount", typeof(int), typeof(ElementTree),
            new FrameworkPropertyMetadata((int)0));
        public int ObservedCollectionCount
        {
            get { return (int)this.GetValue(ObservedCollectionCountProperty); }
            set { this.SetValue(ObservedCollectionCountProperty, value); }
        }
        #endregion
        public override void Refresh(TreeLayout layout)
        {
            // The base refresh runs first so the recount sees the new layout.
            base.Refresh(layout);
            CountNodesAndCollections();
        }
        protected override void OnNodeCollapsed(TreeViewItem treeNode)
        {
            base.OnNodeCollapsed(treeNode);
            CountNodesAndCollections();
        }
        protected override void OnNodeExpanded(TreeViewItem treeNode)
        {
            base.OnNodeExpanded(treeNode);
            this.CountNodesAndCollections();
        }
        protected override void OnItemsPropertyChanged(IEnumerable<ShopElement> oldItems, IEnumerable<ShopElement> newItems)
        {
            base.OnItemsPropertyChanged(oldItems, newItems);
            this.CountNodesAndCollections();
        }
        /// <summary>
        /// Every override that can change the visible tree calls this after its base call, so the
        /// counts reflect the state the base class just built.
        /// </summary>
        internal void CountNodesAndCollections()
        {
            int nodeCount = 0;
            foreach (TreeViewItem node in this.RecursiveNodeList)
            {
                nodeCount++;
            }
            // Counts only the item containers RecursiveNodeList yields, so collapsed branches may
            // count fewer nodes than the data holds.
            this.TreeNodeCount = nodeCount;
            this.ObservedCollectionCount = this.Monitor.ChildCollections.Count;
        }
    }
}
