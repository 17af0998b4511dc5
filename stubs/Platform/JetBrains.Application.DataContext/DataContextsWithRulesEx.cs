// Stand-in for the platform's data context made of rules: a key is answered by the rules given (the first that has it),
// then by the rules registered with the maker; the context lives while its lifetime does.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Lifetimes;

namespace JetBrains.Application.DataContext
{
  public static class DataContextsWithRulesEx
  {
    public static IDataContext CreateWithDataRules(this DataContexts dataContexts, Lifetime lifetime, IEnumerable<IDataRule> rules) =>
      new RulesDataContext(rules.ToList(), dataContexts.Empty);

    public static IDataContext CreateWithDataRules(this DataContexts dataContexts, Lifetime lifetime, params IDataRule[] rules) =>
      dataContexts.CreateWithDataRules(lifetime, (IEnumerable<IDataRule>) rules);

    private sealed class RulesDataContext : IDataContext
    {
      private readonly IList<IDataRule> myRules;
      private readonly IDataContext myFallback;

      public RulesDataContext(IList<IDataRule> rules, IDataContext fallback)
      {
        myRules = rules;
        myFallback = fallback;
      }

      public T GetData<T>(DataConstant<T> key) where T : class
      {
        foreach (var rule in myRules)
          if (ReferenceEquals(rule.DataConstant, key) && rule.Evaluate(this) is T value)
            return value;
        return myFallback.GetData(key);
      }
    }
  }
}
