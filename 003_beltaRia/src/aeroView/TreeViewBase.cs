/*
 * Builds a WPF tree of TreeViewItems whose Headers are the data items. It rebuilds the whole tree
 * whenever the root Items or any child collection from GetChildItems raises CollectionChanged.
 * CollectionMonitor holds those subscriptions; each Refresh drops them all and subscribes again
 * while it builds. Expanded node keys live in a private TreeLayout that each node's Expanded and
 * Collapsed handlers keep current. GetTreeLayout copies that layout with the selected item's key,
 * so a rebuild restores expansion and selection. The new SelectedItemChanged event reports data
 * items rather than nodes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace aeroView
{
    /// <summary>
    /// Watches the item collections the tree shows and tells when one of them changes.
    /// </summary>
    public class CollectionMonitor
    {
        public event NotifyCollectionChangedEventHandler MonitoredCollectionChanged;

        private readonly List<INotifyCollectionChanged> childCollections = new List<INotifyCollectionChanged>();
        public List<INotifyCollectionChanged> ChildCollections { get { return childCollections; } }

        /// <summary>
        /// Collections without INotifyCollectionChanged are ignored, and one already watched is not
        /// subscribed again. A collection met under two parents therefore causes one handler call
        /// per change, not two.
        /// </summary>
        public void Watch(IEnumerable collection)
        {
            INotifyCollectionChanged observable = collection as INotifyCollectionChanged;
            if (observable != null && !childCollections.Contains(observable))
            {
                childCollections.Add(observable);
                observable.CollectionChanged += OnCollectionChanged;
            }
        }

        /// <summary>
        /// Unsubscribes every watched collection before forgetting it, so old collections stop
        /// triggering rebuilds.
        /// </summary>
        public void Clear()
        {
            foreach (INotifyCollectionChanged observable in childCollections)
            {
                observable.CollectionChanged -= OnCollectionChanged;
            }
            childCollections.Clear();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (MonitoredCollectionChanged != null)
            {
                MonitoredCollectionChanged(sender, e);
            }
        }
    }

    /// <summary>
    /// A tree view that builds its TreeViewItems from Items and the children GetChildItems gives,
    /// keeps expanded nodes and the selection across Refresh, and raises SelectedItemChanged
    /// with the selected item.
    /// </summary>
    public abstract class TreeViewBase<T> : TreeView where T : class
    {
        /// <summary>
        /// Hides TreeView's SelectedItemChangedEvent with one carrying T items; the base event
        /// still fires, because OnSelectedItemChanged calls the base method first.
        /// </summary>
        public static readonly new RoutedEvent SelectedItemChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedItemChanged", RoutingStrategy.Bubble,
            typeof(RoutedTreeItemEventHandler<T>), typeof(TreeViewBase<T>));

        public new event RoutedTreeItemEventHandler<T> SelectedItemChanged
        {
            add { AddHandler(SelectedItemChangedEvent, value); }
            remove { RemoveHandler(SelectedItemChangedEvent, value); }
        }

        /// <summary>
        /// Hides ItemsControl.Items; setting this property calls OnItemsPropertyChanged, which
        /// rebuilds the tree.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register("Items", typeof(IEnumerable<T>), typeof(TreeViewBase<T>),
            new FrameworkPropertyMetadata(null, delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                ((TreeViewBase<T>)d).OnItemsPropertyChanged((IEnumerable<T>)e.OldValue, (IEnumerable<T>)e.NewValue);
            }));

        public new IEnumerable<T> Items
        {
            get { return (IEnumerable<T>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        private readonly CollectionMonitor monitor = new CollectionMonitor();
        public CollectionMonitor Monitor { get { return monitor; } }

        private readonly TreeLayout layout = new TreeLayout();
        private T selectedItem;

        protected TreeViewBase()
        {
            // A change in any watched collection, at any depth, rebuilds the whole tree with the
            // current layout.
            monitor.MonitoredCollectionChanged += delegate { Refresh(GetTreeLayout()); };
        }

        public abstract string GetItemKey(T item);

        public abstract ICollection<T> GetChildItems(T parent);

        public abstract T GetParentItem(T item);

        public new T SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // Finds the node whose Header is the very same object (reference comparison on
                // object); a value not in the tree changes nothing. Selecting the node lets
                // OnSelectedItemChanged update selectedItem.
                TreeViewItem node = RecursiveNodeList.FirstOrDefault(n => n.Header == value);
                if (node != null)
                {
                    node.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// All nodes of the tree, parents before their children.
        /// </summary>
        public IEnumerable<TreeViewItem> RecursiveNodeList
        {
            get { return Nodes(base.Items); }
        }

        /// <summary>
        /// Depth-first pre-order: a node, then all its descendants, before its next sibling; items
        /// that are not TreeViewItems are skipped.
        /// </summary>
        private static IEnumerable<TreeViewItem> Nodes(ItemCollection items)
        {
            foreach (TreeViewItem node in items.OfType<TreeViewItem>())
            {
                yield return node;
                foreach (TreeViewItem child in Nodes(node.Items))
                {
                    yield return child;
                }
            }
        }

        public void ExpandAll()
        {
            foreach (TreeViewItem node in RecursiveNodeList)
            {
                node.IsExpanded = true;
            }
        }

        public TreeLayout GetTreeLayout()
        {
            TreeLayout current = new TreeLayout();
            // Only the selection's key is kept, so after a rebuild the node whose item has the
            // same key is selected, even when that item is a new object.
            current.SelectedItemId = selectedItem == null ? null : GetItemKey(selectedItem);
            // Copied rather than shared, so later expand or collapse events don't change a layout
            // already handed out.
            current.ExpandedNodeIds.AddRange(layout.ExpandedNodeIds);
            return current;
        }

        /// <summary>
        /// Builds the nodes again from Items, expanding and selecting as the layout says.
        /// </summary>
        public virtual void Refresh(TreeLayout layout)
        {
            // Nodes and subscriptions are cleared first, so a null Items leaves an empty tree with
            // nothing watched.
            base.Items.Clear();
            monitor.Clear();
            if (Items == null)
            {
                return;
            }
            // The root collection is watched as well as each child collection, so adding a
            // top-level item also rebuilds.
            monitor.Watch(Items);
            foreach (T item in Items)
            {
                base.Items.Add(CreateNode(item, layout));
            }
        }

        private TreeViewItem CreateNode(T item, TreeLayout layout)
        {
            TreeViewItem node = new TreeViewItem();
            node.Header = item;
            // Children are built recursively before this node's own state is set; a null child
            // collection gives a leaf.
            ICollection<T> children = GetChildItems(item);
            if (children != null)
            {
                monitor.Watch(children);
                foreach (T child in children)
                {
                    node.Items.Add(CreateNode(child, layout));
                }
            }
            string key = GetItemKey(item);
            node.IsExpanded = layout.IsNodeExpanded(key);
            node.IsSelected = key == layout.SelectedItemId;
            // Expanded and Collapsed bubble, so a child's event also reaches its ancestors'
            // handlers; the OriginalSource check limits each handler to its own node.
            node.Expanded += delegate(object s, RoutedEventArgs e) { if (e.OriginalSource == node) OnNodeExpanded(node); };
            node.Collapsed += delegate(object s, RoutedEventArgs e) { if (e.OriginalSource == node) OnNodeCollapsed(node); };
            return node;
        }

        protected virtual void OnNodeExpanded(TreeViewItem treeNode)
        {
            string key = GetItemKey((T)treeNode.Header);
            // Checked so each key is listed once, which lets the single List.Remove in
            // OnNodeCollapsed take it out completely.
            if (!layout.IsNodeExpanded(key))
            {
                layout.ExpandedNodeIds.Add(key);
            }
        }

        protected virtual void OnNodeCollapsed(TreeViewItem treeNode)
        {
            layout.ExpandedNodeIds.Remove(GetItemKey((T)treeNode.Header));
        }

        protected virtual void OnItemsPropertyChanged(IEnumerable<T> oldItems, IEnumerable<T> newItems)
        {
            // Rebuilds with the current expansion and selection keys, so nodes whose keys match in
            // the new Items keep their state.
            Refresh(GetTreeLayout());
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            T oldItem = selectedItem;
            TreeViewItem node = e.NewValue as TreeViewItem;
            // e.NewValue is the TreeViewItem built by CreateNode, and its Header is the data item;
            // null when nothing is selected. The old item is captured first so the event carries
            // both.
            selectedItem = node == null ? null : (T)node.Header;
            RaiseEvent(new RoutedTreeItemEventArgs<T>(selectedItem, oldItem));
        }
    }
}
