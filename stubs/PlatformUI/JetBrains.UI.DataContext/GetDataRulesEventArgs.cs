// Stand-in for the platform's routed event that asks the WPF elements up from the focus for their data rules, which the
// actions' data context is then made of.
using System.Collections.Generic;
using System.Windows;
using JetBrains.Application.DataContext;

namespace JetBrains.UI.DataContext
{
  public class GetDataRulesEventArgs : RoutedEventArgs
  {
    public static readonly RoutedEvent GetDataRulesEvent = EventManager.RegisterRoutedEvent("GetDataRules", RoutingStrategy.Bubble,
      typeof(GetDataRulesEventHandler), typeof(GetDataRulesEventArgs));

    public delegate void GetDataRulesEventHandler(object sender, GetDataRulesEventArgs args);

    public GetDataRulesEventArgs() : base(GetDataRulesEvent)
    {
    }

    public List<IDataRule> DataRules { get; } = new List<IDataRule>();

    protected override void InvokeEventHandler(System.Delegate genericHandler, object genericTarget) =>
      ((GetDataRulesEventHandler) genericHandler)(genericTarget, this);
  }
}
