namespace aeroView
{
    /// <summary>
    /// This delegate will be fired if a TreeItem will be selected
    /// </summary>
    public delegate void RoutedTreeItemEventHandler<T>(object sender, RoutedTreeItemEventArgs<T> e) where T : class;
}
