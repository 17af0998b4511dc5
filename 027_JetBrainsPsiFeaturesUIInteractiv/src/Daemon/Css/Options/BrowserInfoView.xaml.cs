/*
 * Code-behind for a WPF user control that serves as the view for BrowserInfoViewModel.
 */
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.MelbeTra.Daemon.Css.Options.ViewModel;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Daemon.Css.Options
{
    [ViewAttribute]
    public partial class BrowserInfoView: UserControl, IView<BrowserInfoViewModel>
    {
        public BrowserInfoView()
        {
            // Builds the control's content from the layout declared in its paired XAML file.
            InitializeComponent();
        }
    }
}
