/*
 * Registered as a shell feature part, only in the UI-interactive zone. It supplies the control
 * used to display `RefactoringNotificationModel` context notifications.
 */
using System.Windows.Controls;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.UI.SrcView.ContextNotifications;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
    [ShellFeaturePart, ZoneMarker(typeof(IUIInteractiveEnvZone))]
    public class RefactoringNotificationView : ContextNotificationView<RefactoringNotificationModel>
    {
        public override Control CreateControl()
        {
            // Returns a new control on every call; instances are not shared.
            return new RefactoringNotificationControl();
        }
    }
}
