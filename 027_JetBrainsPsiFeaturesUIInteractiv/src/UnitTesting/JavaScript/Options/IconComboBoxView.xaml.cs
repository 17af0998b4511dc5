/*
 * Code-behind for the child view of IconComboBoxViewModel; the constructor only loads the XAML
 * layout.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.MelbeTra.UnitTestProvider.JavaScript.Options;

namespace JetBrains.PsiFeatures.UIInteractive.Features.UnitTesting.JavaScript.Options
{
    [View(ViewKind.ChildView)]
    public partial class IconComboBoxView : IView<IconComboBoxViewModel>
    {
        public IconComboBoxView()
        {
            InitializeComponent();
        }
    }
}
