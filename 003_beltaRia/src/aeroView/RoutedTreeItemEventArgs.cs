/*
 * Carries the newly and previously selected items of a tree view as read-only values, always
 * routed as TreeViewBase<T>.SelectedItemChangedEvent; T must be a reference type, so either item
 * may be null.
 */
using System.Windows;
using System.Windows.Controls;

namespace aeroView
{
    public class RoutedTreeItemEventArgs<T> : RoutedEventArgs where T : class
    {
        private readonly T newItem;
        private readonly T oldItem;

        public T NewItem
        {
            get { return newItem; }
        }

        public T OldItem
        {
            get { return oldItem; }
        }

        public RoutedTreeItemEventArgs(T newItem, T oldItem)
            : base(TreeViewBase<T>.SelectedItemChangedEvent)
        {
            this.newItem = newItem;
            this.oldItem = oldItem;
        }
    }
}
