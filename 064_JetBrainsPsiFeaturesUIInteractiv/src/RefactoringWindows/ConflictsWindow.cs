/*
 * Provides the view for `RdConflictsViewModel`. Buttons in its markup share one `Click` handler,
 * and each button's `Tag` carries the `RdSignalViewModel` whose `Click` signal gets fired.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls;
using JetBrains.Util;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Rider.Model.Refactorings;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
    [View]
    public partial class ConflictsWindow : UserControl, IView<RdConflictsViewModel>
    {
        public ConflictsWindow()
        {
            InitializeComponent();
        }

        private void Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            // A sender that is not a `Button`, or a button whose `Tag` is not a signal model, is
            // ignored without error.
            if (button == null) return;

            var tag = button.Tag as RdSignalViewModel;
            if (tag == null) return;

            tag.Click.Fire();
        }
    }
}
