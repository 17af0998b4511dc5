/*
 * Code-behind for the child view of RelativeFilePathChooserViewModel; the constructor only loads
 * the markup-defined controls with InitializeComponent, adding no behaviour here.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.Automation;
using JetBrains.IDE.UI.Extensions;
using JetBrains.MelbeTra.UnitTestProvider.JavaScript.Options;

namespace JetBrains.PsiFeatures.UIInteractive.Features.UnitTesting.JavaScript.Options
{
    [View(ViewKind.ChildView)]
    public partial class RelativeFilePathChooserView : IView<RelativeFilePathChooserViewModel>
    {
        public RelativeFilePathChooserView()
        {
            InitializeComponent();
        }
    }
}
