/*
 * Backs a move-members control. Its two button handlers fire the `SelectDependent` or
 * `SelectPublic` signal on the `RdMoveMembersViewModel` held in `DataContext`, each under a read
 * lock.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Threading;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls;
using JetBrains.Rider.Model.Refactorings;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
    public partial class DependentMembersControlWpf : UserControl
    {
        public DependentMembersControlWpf()
        {
            InitializeComponent();
        }
        private void OnDependentClick(object sender, RoutedEventArgs e)
        {
            var model = DataContext as RdMoveMembersViewModel;
            // Does nothing when `DataContext` is not a move-members model.
            if (model == null)
                return;
            // The signal fires inside `ReadLockCookie.GuardedExecute`, so its subscribers run
            // while holding the read lock.
            ReadLockCookie.GuardedExecute(() => model.SelectDependent.Click.Fire());
        }

        private void OnPublicClick(object sender, RoutedEventArgs e)
        {
            var model = DataContext as RdMoveMembersViewModel;
            if (model == null)
                return;
            ReadLockCookie.GuardedExecute(() => model.SelectPublic.Click.Fire());
        }
    }
}
