/*
 * Backs a text preview window: the caller fills header and body through InitPreviewText, the main
 * border drags the window while it is loaded, and Close sets DialogResult to end the dialog.
 */
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;


using garneRix.DataModel;

namespace beltaRia
{
  /// <summary>
  /// Interaktionslogik für PreviewTextDialog.xaml
  /// </summary>
  public partial class PreviewTextDialog : Window
  {    
    public PreviewTextDialog()
    {
      InitializeComponent();

      this.Loaded += new RoutedEventHandler(this_Loaded);
      this.Unloaded += new RoutedEventHandler(this_Unloaded);

      this.DataContext = App.ShopModel;
    }

    /// <summary>
    /// Writes straight into the two named text controls, replacing whatever they held; the
    /// constructor must have run so the controls exist.
    /// </summary>
    public void InitPreviewText(string in_strPreviewText, string in_strHeaderText)
    {
      this.txtPreviewData.Text = in_strPreviewText;
      this.txtHeaderText.Text = in_strHeaderText;
    }

    private void this_Loaded(object sender, RoutedEventArgs e)
    {
      MainBorder.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
                 
      if (e != null)
      {
        e.Handled = true;
      }
    }

    private void this_Unloaded(object sender, RoutedEventArgs e)
    {
      // Removes the same handler added on Loaded; a new delegate for the same method unsubscribes
      // it.
      MainBorder.MouseLeftButtonDown -= new MouseButtonEventHandler(title_MouseLeftButtonDown);
      
      if (e != null)
      {
        e.Handled = true;
      }
    }
    
    private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      this.DragMove();
    }

    private void btnClose_Click(object sender, RoutedEventArgs e) 
    {              
      DialogResult = true; 
    }    
  }
}
