/*
 * Provides the view for `SafeDeleteInheritorsPageModel`. Its only job is loading its markup.
 */
using System.Windows;
using JetBrains.Application.UI.Automation;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls;
using JetBrains.Rider.Model.Refactorings;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
    [View]
    public partial class SafeDelete2TypeElement : IView<SafeDeleteInheritorsPageModel>
    {
        public SafeDelete2TypeElement()
        {
            InitializeComponent();
        }
    }
}
