/*
 * A markup-only control; `RefactoringNotificationView` creates an instance for each notification.
 */
using System.Windows.Controls;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
    public partial class RefactoringNotificationControl : UserControl
    {
        public RefactoringNotificationControl()
        {
            InitializeComponent();
        }
    }
}
