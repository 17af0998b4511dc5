// Stand-in for the platform's registration of the data rules that every data context takes.
using JetBrains.Lifetimes;

namespace JetBrains.Application.DataContext
{
  public static class AmbientDataRulesEx
  {
    public static void RegisterDataRule<T>(this DataContexts dataContexts, Lifetime lifetime, AmbientDataRule<T> rule) where T : class =>
      dataContexts.RegisterDataRule(lifetime, rule.Name, rule.Constant, rule.GetValue);
  }
}
