/*
 * Code-behind for a WPF user control that acts as the internal view for MessageViewModel; the
 * constructor only loads its XAML.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.Inspection.WebLinters
{
  using System.Windows.Controls;
  using JetBrains.Application.UI.Automation;
  using JetBrains.MelbeTra.Feature.Services.Web.JavaScript.NodeJs.Options;

  [View(ViewKind.Internal)]
  public partial class MessageView : UserControl, IView<MessageViewModel>
  {
    public MessageView()
    {
      InitializeComponent();
    }
  }
}
