// Stand-in for the platform's lifetimes of a WPF element's loading: while the outer lifetime lives, the handler is
// called each time the element is loaded (at once if it is), with a lifetime that ends when it is unloaded.
using System;
using System.Windows;
using JetBrains.Lifetimes;

namespace JetBrains.UI.Extensions
{
  public static class FrameworkElementLoadedEx
  {
    public static void WhenLoaded(this FrameworkElement element, Lifetime lifetime, Action<Lifetime> handler)
    {
      LifetimeDefinition loaded = null;

      void OnLoaded(object sender, RoutedEventArgs args)
      {
        loaded?.Terminate();
        loaded = lifetime.CreateNested();
        handler(loaded.Lifetime);
      }

      void OnUnloaded(object sender, RoutedEventArgs args) => loaded?.Terminate();

      element.Loaded += OnLoaded;
      element.Unloaded += OnUnloaded;
      lifetime.OnTermination(() =>
      {
        element.Loaded -= OnLoaded;
        element.Unloaded -= OnUnloaded;
      });
      if (element.IsLoaded)
        OnLoaded(element, null);
    }

    /// <summary>As WhenLoaded.</summary>
    public static void WhenLoaded2(this FrameworkElement element, Lifetime lifetime, Action<Lifetime> handler) =>
      element.WhenLoaded(lifetime, handler);
  }
}
