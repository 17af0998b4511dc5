// Stand-in for the platform's data rules of a WPF element, which the data context of the element and its children
// gives: each rule is kept on the element while its lifetime lasts.
using System;
using System.Collections.Generic;
using System.Windows;
using JetBrains.Application.DataContext;
using JetBrains.Lifetimes;

namespace JetBrains.UI.Extensions
{
  public static class ElementDataRules
  {
    private static readonly DependencyProperty ourRulesProperty =
      DependencyProperty.RegisterAttached("DataRules", typeof(List<IDataRule>), typeof(ElementDataRules));

    public static void AddDataRule<T>(this DependencyObject element, Lifetime lifetime, string name, DataConstant<T> dataConstant, Func<IDataContext, T> getValue)
    {
      var rules = (List<IDataRule>) element.GetValue(ourRulesProperty);
      if (rules == null)
        element.SetValue(ourRulesProperty, rules = new List<IDataRule>());
      var rule = new DataRule<T>(name, dataConstant, getValue);
      rules.Add(rule);
      lifetime.OnTermination(() => rules.Remove(rule));
    }
  }
}
