using System.Windows;
using System.Windows.Controls;

namespace beltaRia
{
    /// <summary>
    /// Shows its content with the template that a TemplateRequested handler hands back in
    /// TemplateToUse; the event is raised each time the content changes.
    /// </summary>
    public class TemplatedContentPresenter : ContentControl
    {
        public static readonly RoutedEvent TemplateRequestedEvent =
            EventManager.RegisterRoutedEvent("TemplateRequested", RoutingStrategy.Bubble,
            typeof(TemplateRequestedEventHandler), typeof(TemplatedContentPresenter));

        public event TemplateRequestedEventHandler TemplateRequested
        {
            add { AddHandler(TemplateRequestedEvent, value); }
            remove { RemoveHandler(TemplateRequestedEvent, value); }
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            TemplateRequestedEventArgs args = new TemplateRequestedEventArgs(TemplateRequestedEvent, this, newContent);
            RaiseEvent(args);
            ContentTemplate = args.TemplateToUse;
        }
    }
}
