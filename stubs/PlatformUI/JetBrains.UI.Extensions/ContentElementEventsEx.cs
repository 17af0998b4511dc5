// Stand-in for the platform's helpers of WPF content elements (a hyperlink, a run): a handler of a routed event added.
using System;
using System.Windows;

namespace JetBrains.UI.Extensions
{
  public static class ContentElementEventsEx
  {
    public static void OnEventC(this ContentElement element, RoutedEvent routedEvent, Delegate handler) => element.AddHandler(routedEvent, handler);
  }
}
