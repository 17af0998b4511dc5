// Stand-in for the platform's helpers of WPF elements: a routed event's handler for a lifetime, adding a panel's child, docking in a dock panel, finding a descendant and a lifetime
// for each time an element is loaded.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JetBrains.Lifetimes;

namespace JetBrains.UI.Extensions
{
  public static class UIElementEx
  {
    /// <summary>Handles the routed event on the element while the lifetime lasts, unless handled already.</summary>
    public static void PushHandler<THandler>(this UIElement element, Lifetime lifetime, RoutedEvent routedEvent, THandler handler)
      where THandler : Delegate => element.PushHandler(lifetime, routedEvent, handler, false);

    /// <summary>Handles the routed event on the element while the lifetime lasts.</summary>
    public static void PushHandler<THandler>(this UIElement element, Lifetime lifetime, RoutedEvent routedEvent, THandler handler,
      bool handledEventsToo) where THandler : Delegate
    {
      element.AddHandler(routedEvent, handler, handledEventsToo);
      lifetime.OnTermination(() => element.RemoveHandler(routedEvent, handler));
    }

    /// <summary>Adds the element to the panel's children.</summary>
    public static void AddChild(this Panel panel, UIElement child) => panel.Children.Add(child);

    /// <summary>Adds the element to the panel's children; gives the panel.</summary>
    public static TPanel AddChild<TPanel>(this TPanel panel, UIElement child) where TPanel : Panel
    {
      panel.Children.Add(child);
      return panel;
    }

    /// <summary>Docks the element to the side in its dock panel.</summary>
    public static T Dock<T>(this T element, System.Windows.Controls.Dock dock) where T : UIElement
    {
      DockPanel.SetDock(element, dock);
      return element;
    }

    /// <summary>The first descendant in the visual tree, depth first, that the predicate takes; null when none.</summary>
    public static DependencyObject FindDescendant(this DependencyObject element, Func<DependencyObject, bool> predicate)
    {
      for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
      {
        var child = VisualTreeHelper.GetChild(element, i);
        if (predicate(child)) return child;
        var found = child.FindDescendant(predicate);
        if (found != null) return found;
      }
      return null;
    }

    /// <summary>Calls the handler each time the element is loaded, with a lifetime that ends when it is unloaded.</summary>
    public static void WhenLoaded(this FrameworkElement element, Action<Lifetime> handler)
    {
      LifetimeDefinition loaded = null;
      element.Loaded += (sender, args) =>
      {
        loaded?.Terminate();
        loaded = new LifetimeDefinition();
        handler(loaded.Lifetime);
      };
      element.Unloaded += (sender, args) => loaded?.Terminate();
    }
  }
}
