/*
 * Provides the view for `RdMoveIntoFileViewModel`. It adds no logic beyond loading its markup.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls;
using JetBrains.Util;
using System.Windows.Controls;
using JetBrains.Rider.Model.Refactorings;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
    [View]
    public partial class MoveToFileWindow : UserControl, IView<RdMoveIntoFileViewModel>
    {
        public MoveToFileWindow()
        {
            InitializeComponent();
        }
    }
}
