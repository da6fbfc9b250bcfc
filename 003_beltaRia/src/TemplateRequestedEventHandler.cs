/*
 * Event handler signature that pairs a sender with TemplateRequestedEventArgs for template
 * requests.
 */
namespace beltaRia {
    public delegate void TemplateRequestedEventHandler(object sender, TemplateRequestedEventArgs e);

}
