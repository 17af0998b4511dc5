/*
 * Code-behind for a WPF user control registered as the document-kind view for MessageViewModel;
 * its constructor only loads the XAML.
 */
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.MelbeTra.Features.Web.Linters.Options;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Inspections.WebLinters
{
  [View(ViewKind.Document)]
  public partial class MessageView : UserControl, IView<MessageViewModel>
  {
    public MessageView()
    {
      InitializeComponent();
    }
  }
}
