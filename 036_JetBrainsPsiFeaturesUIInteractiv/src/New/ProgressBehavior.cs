/*
 * Attached on/off behavior that, while enabled on a FrameworkElement, watches its size changes and
 * sets IsVertical on its SmartProgressViewModel data context when the element is taller than it is
 * wide.
 */
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.UI.SrcView.Behavior;
using JetBrains.Util;
using System.Windows;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
    public class ProgressBehavior
    {
        public static readonly DependencyProperty TrackSizeChangedProperty =
            AvalonBehaviorHelpers.RegisterOnOffBehavior<ProgressBehavior, FrameworkElement>(
                "TrackSizeChanged",
                AlignWidth);

        private static void AlignWidth(Lifetime lifetime, FrameworkElement element)
        {
            SizeChangedEventHandler elementOnSizeChanged = (sender, args) =>
            {
                // A null data context is skipped quietly; any other non-progress context fails the
                // assertion.
                var dataContext = element.DataContext;
                if (dataContext == null) return;

                var progressViewModel = dataContext as SmartProgressViewModel;
                if (progressViewModel == null)
                {
                    Assertion.Fail("wrong data context {0}", dataContext);
                    return;
                }

                // Example: 20 wide and 100 high gives true, and equal sizes give false.
                progressViewModel.IsVertical = element.ActualHeight > element.ActualWidth;
            };

            // The handler stays subscribed only for the lifetime that the helper passes in, and it
            // is removed when that lifetime ends.
            lifetime.AddBracket(() => { element.SizeChanged += elementOnSizeChanged; }, () => { element.SizeChanged -= elementOnSizeChanged; });
        }

        public static bool GetTrackSizeChanged(UIElement element)
        {
            return (bool) element.GetValue(TrackSizeChangedProperty);
        }

        public static void SetTrackSizeChanged(UIElement element, bool value)
        {
            element.SetValue(TrackSizeChangedProperty, value);
        }
    }
}
