// Stand-in for the platform's data rule that a WPF element gives the data contexts made in it, for a lifetime.
using System.Windows;
using JetBrains.Application.DataContext;
using JetBrains.Lifetimes;
using JetBrains.UI.Extensions;

namespace JetBrains.UI.Extensions.Avalon
{
  public static class AvalonDataRuleHelper
  {
    public static void AddDataRule<T>(DependencyObject element, Lifetime lifetime, string name, DataConstant<T> constant, T value) =>
      element.AddDataRule(lifetime, name, constant, _ => value);
  }
}
