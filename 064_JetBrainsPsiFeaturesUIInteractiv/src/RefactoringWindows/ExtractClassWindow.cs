/*
 * Provides the view for `ExtractClassViewModel`. After loading, it moves keyboard focus to the
 * first focusable element. On each resize, it shows or hides the "Preview" list depending on
 * whether the "ExtractClassContainer" list view fits. Button clicks fire the `RdSignalViewModel`
 * stored in the button's `Tag`.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls;
using JetBrains.MelbeTra.Refactorings.ExtractClass.UI;
using JetBrains.Util;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Rider.Model.Refactorings;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
    [View]
    public partial class ExtractClassWindow : UserControl, IView<ExtractClassViewModel>
    {
        /// <summary>
        /// Tolerance, in device-independent units, when comparing the container's desired height
        /// with its actual height.
        /// </summary>
        private const double margin = 20;

        public ExtractClassWindow()
        {
            InitializeComponent();
            SizeChanged += HostSizeChanged;
            Loaded += (sender, e) =>
            {
                MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            };
        }

        private void HostSizeChanged(object sender, EventArgs e)
        {
            var preview = FindName("Preview") as ListBox;
            if (preview != null)
            {
                var container = FindName("ExtractClassContainer") as ListView;
                if (container != null)
                {
                    var desiredHeight = container.DesiredSize.Height;
                    var actualHeight = container.ActualHeight;
                    // Example: desired 500 and actual 490 gives 480 < 490, so the preview is
                    // hidden. Desired 600 and actual 490 gives 580, which is not less, so the
                    // preview is shown at width 60.
                    if (desiredHeight - margin < actualHeight)
                    {
                        preview.Width = 0;
                        return;
                    }
                }
                // Also reached when no "ExtractClassContainer" is found, so the preview stays
                // visible in that case.
                preview.Width = 60;
            }
        }

        private void Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null) return;

            var tag = button.Tag as RdSignalViewModel;
            if (tag == null) return;

            tag.Click.Fire();
        }
    }
}
