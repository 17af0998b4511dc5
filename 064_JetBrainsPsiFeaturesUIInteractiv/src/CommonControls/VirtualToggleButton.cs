/*
 * Attached properties that let an input element act like a toggle button. Setting
 * IsVirtualToggleButton to true subscribes left mouse-down and key-down handlers that flip
 * IsChecked. A change of IsChecked on an enabled Button raises ToggleButton's Checked or Unchecked
 * routed event, and IsCall raises the same events on any UIElement without checking whether it is
 * enabled. Both IsChecked and IsCall bind two-way by default, so a flip is written back to a bound
 * source.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  public static class VirtualToggleButton
  {
    /// <summary>
    /// Journal keeps these values in navigation journal entries, and BindsTwoWayByDefault makes
    /// plain bindings write each flip back to their source.
    /// </summary>
    public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.RegisterAttached("IsChecked", typeof(bool), typeof(VirtualToggleButton), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal, OnIsCheckedChanged));
    public static readonly DependencyProperty IsCallProperty = DependencyProperty.RegisterAttached("IsCall", typeof(bool), typeof(VirtualToggleButton), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal, OnIsCallChanged));
    public static readonly DependencyProperty IsVirtualToggleButtonProperty = DependencyProperty.RegisterAttached("IsVirtualToggleButton", typeof(bool), typeof(VirtualToggleButton), new FrameworkPropertyMetadata(false, OnIsVirtualToggleButtonChanged));

    public static bool GetIsChecked(DependencyObject dependencyObject)
    {
      return (bool) dependencyObject.GetValue(IsCheckedProperty);
    }

    public static void SetIsChecked(DependencyObject dependencyObject, bool value)
    {
      dependencyObject.SetValue(IsCheckedProperty, value);
    }

    public static bool GetIsCall(DependencyObject dependencyObject)
    {
      return (bool) dependencyObject.GetValue(IsCallProperty);
    }

    public static void SetIsCall(DependencyObject dependencyObject, bool value)
    {
      dependencyObject.SetValue(IsCallProperty, value);
    }
    private static void OnIsCheckedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
      // Only Buttons raise events here. On other elements, or on a disabled Button, the value
      // still flips but no Checked or Unchecked event is raised.
      if (dependencyObject is Button button)
      {
        var b = (bool) e.NewValue;
        if (!button.IsEnabled)
          return;
        if (b)
          RaiseCheckedEvent(button);
        else
          RaiseUncheckedEvent(button);
      }
    }

    private static void OnIsCallChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
      if (dependencyObject is UIElement uiElement)
      {
        var b = (bool) e.NewValue;
        if (b)
          RaiseCheckedEvent(uiElement);
        else
          RaiseUncheckedEvent(uiElement);
      }
    }

    public static bool GetIsVirtualToggleButton(DependencyObject d)
    {
      return (bool) d.GetValue(VirtualToggleButton.IsVirtualToggleButtonProperty);
    }

    public static void SetIsVirtualToggleButton(DependencyObject d, bool value)
    {
      d.SetValue(VirtualToggleButton.IsVirtualToggleButtonProperty, value);
    }

    private static void OnIsVirtualToggleButtonChanged(DependencyObject dependencyObject,
      DependencyPropertyChangedEventArgs eventArgs)
    {
      if (dependencyObject is IInputElement inputElement)
      {
        // Setting the property to false removes the same two handlers, so switching it on and off
        // leaves no subscription behind.
        if ((bool) eventArgs.NewValue)
        {
          inputElement.MouseLeftButtonDown += OnMouseLeftButtonDown;
          inputElement.KeyDown += OnKeyDown;
        }
        else
        {
          inputElement.MouseLeftButtonDown -= OnMouseLeftButtonDown;
          inputElement.KeyDown -= OnKeyDown;
        }
      }
    }

    private static RoutedEventArgs RaiseCheckedEvent(UIElement target)
    {
      // A null target gives null instead of raising anything; otherwise the args are returned
      // after the event has been routed, so Handled reflects how the handlers responded.
      if (target == null)
        return null;
      RoutedEventArgs args = new RoutedEventArgs();
      args.RoutedEvent = ToggleButton.CheckedEvent;
      VirtualToggleButton.RaiseEvent(target, args);
      return args;
    }

    internal static RoutedEventArgs RaiseUncheckedEvent(UIElement target)
    {
      if (target == null)
        return null;
      RoutedEventArgs args = new RoutedEventArgs()
      {
        RoutedEvent = ToggleButton.UncheckedEvent
      };
      VirtualToggleButton.RaiseEvent(target, args);
      return args;
    }

    private static void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Marking the press handled keeps it from reaching ordinary handlers further along the
      // route.
      e.Handled = true;
      VirtualToggleButton.UpdateIsChecked(sender as DependencyObject);
    }

    private static void OnKeyDown(object sender, KeyEventArgs e)
    {
      // Keys coming from a focused child element are ignored; only key presses aimed at the
      // element itself toggle it.
      if (!(e.OriginalSource == sender))
        return;
      if (e.Key == Key.Space)
      {
        // Alt+Space is left unhandled so that it can reach other handlers.
        if ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
          return;
        VirtualToggleButton.UpdateIsChecked(sender as DependencyObject);
        e.Handled = true;
      }
      else
      {
        // Enter toggles only when KeyboardNavigation.AcceptsReturn is true on the element. Any
        // other key, or Enter without that setting, is left unhandled.
        if (!(sender is DependencyObject d) || e.Key != Key.Return || !(bool) d.GetValue(KeyboardNavigation.AcceptsReturnProperty))
          return;
        VirtualToggleButton.UpdateIsChecked(sender as DependencyObject);
        e.Handled = true;
      }
    }

    private static void UpdateIsChecked(DependencyObject d)
    {
      // Setting the flipped value goes through OnIsCheckedChanged, which raises the routed event.
      bool isChecked = !VirtualToggleButton.GetIsChecked(d);
      VirtualToggleButton.SetIsChecked(d, isChecked);
    }

    private static void RaiseEvent(DependencyObject target, RoutedEventArgs args)
    {
      // Raises the event on whichever element type the target is; other DependencyObjects are
      // ignored.
      if (target is UIElement)
        (target as UIElement).RaiseEvent(args);
      else if (target is ContentElement)
        (target as ContentElement).RaiseEvent(args);
    }
  }
}
