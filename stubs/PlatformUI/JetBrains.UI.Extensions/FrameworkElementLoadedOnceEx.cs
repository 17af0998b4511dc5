// Stand-in for the platform's first loading of a WPF element: the action runs once, when the element is loaded (at
// once if it is), unless the lifetime has ended.
using System;
using System.Windows;
using JetBrains.Lifetimes;

namespace JetBrains.UI.Extensions
{
  public static class FrameworkElementLoadedOnceEx
  {
    public static void WhenLoadedOnce(this FrameworkElement element, Lifetime lifetime, Action action)
    {
      var done = false;

      void OnLoaded(object sender, RoutedEventArgs args)
      {
        element.Loaded -= OnLoaded;
        if (done || !lifetime.IsAlive)
          return;
        done = true;
        action();
      }

      element.Loaded += OnLoaded;
      lifetime.OnTermination(() => element.Loaded -= OnLoaded);
      if (element.IsLoaded)
        OnLoaded(element, null);
    }
  }
}
