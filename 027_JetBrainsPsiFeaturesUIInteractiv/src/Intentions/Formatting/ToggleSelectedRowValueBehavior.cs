/*
 * Toggles the focused code style entry's value when Space is pressed in a tree grid, through an
 * attached on/off property that hooks the grid's preview key-down event.
 */
using System.Windows;
using System.Windows.Input;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.OptionPages.CodeStyle.ViewModels;
using JetBrains.UI.Controls.TreeGrid;
using JetBrains.UI.Extensions;
using JetBrains.UI.SrcView.Behavior;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Formatting
{
    public class ToggleSelectedRowValueBehavior
    {
        public static bool GetOnSpace(UIElement element)
        {
            return (bool) element.GetValue(OnSpaceProperty);
        }

        public static void SetOnSpace(UIElement element, bool value)
        {
            element.SetValue(OnSpaceProperty, value);
        }

        public static readonly DependencyProperty OnSpaceProperty =
            AvalonBehaviorHelpers.RegisterOnOffBehavior<ToggleSelectedRowValueBehavior, TreeGridView>(
                "ResultList", FBehave);

        private static void FBehave(Lifetime lifetime, TreeGridView view)
        {
            // The handler is tied to the lifetime, so it stays attached only while that lifetime
            // lasts.
            view.PushHandler<KeyEventHandler>(lifetime, UIElement.PreviewKeyDownEvent, ViewOnPreviewKeyDown, false);
        }

        private static void ViewOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TreeGridView view)) return;
            if (!(view.FocusedItem is ICodeStyleEntry entry)) return;
            if (e.Key != Key.Space) return;
            // Entries without an editor leave Space unhandled, so the grid processes it normally.
            if (entry.Editor == null) return;
            entry.Editor.Toggle();
            // Marking the event handled stops the grid from also acting on the Space press.
            e.Handled = true;
        }
    }
}
