// Stand-in for the platform's maker of data contexts: the empty context, which holds nothing of its own and answers
// each key through the data rules registered while their lifetimes last (the last registered first).
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.Application.DataContext
{
  public class DataContexts
  {
    private readonly List<KeyValuePair<object, Func<IDataContext, object>>> myRules = new List<KeyValuePair<object, Func<IDataContext, object>>>();
    private readonly Dictionary<KeyValuePair<object, Func<IDataContext, object>>, string> myNames = new Dictionary<KeyValuePair<object, Func<IDataContext, object>>, string>();

    public DataContexts()
    {
      Empty = new EmptyDataContext(this);
    }

    private sealed class EmptyDataContext : IDataContext
    {
      private readonly DataContexts myOwner;
      [ThreadStatic] private static HashSet<object> ourKeysInProgress;

      public EmptyDataContext(DataContexts owner)
      {
        myOwner = owner;
      }

      public T GetData<T>(DataConstant<T> key) where T : class
      {
        var inProgress = ourKeysInProgress ?? (ourKeysInProgress = new HashSet<object>());
        // A rule that asks for its own key again gets nothing rather than recursing.
        if (!inProgress.Add(key)) return null;
        try
        {
          foreach (var rule in myOwner.RulesFor(key))
            if (rule(this) is T value)
              return value;
          return null;
        }
        finally
        {
          inProgress.Remove(key);
        }
      }
    }

    public IDataContext Empty { get; }

    /// <summary>The finder of the rules in force, those of the data rule providers among the controls too.</summary>
    public FindDataRules FindDataRules => new FindDataRules(this);

    /// <summary>Lets the rule give the key's value in the contexts made here, while the lifetime lasts; the name is
    /// for reading only.</summary>
    public void RegisterDataRule<T>(Lifetime lifetime, string name, DataConstant<T> key, Func<IDataContext, T> rule) where T : class
    {
      var entry = new KeyValuePair<object, Func<IDataContext, object>>(key, context => rule(context));
      lock (myRules)
      {
        myRules.Add(entry);
        myNames[entry] = name;
      }
      lifetime.OnTermination(() =>
      {
        lock (myRules)
        {
          myRules.Remove(entry);
          myNames.Remove(entry);
        }
      });
    }

    /// <summary>The rules registered that are in force, the last registered first.</summary>
    internal List<IDataRule> RegisteredRules()
    {
      var rules = new List<IDataRule>();
      lock (myRules)
        for (var i = myRules.Count - 1; i >= 0; i--)
          rules.Add(new RegisteredRule(myNames[myRules[i]], myRules[i].Key, myRules[i].Value));
      return rules;
    }

    private sealed class RegisteredRule : IDataRule
    {
      private readonly Func<IDataContext, object> myRule;

      public RegisteredRule(string name, object dataConstant, Func<IDataContext, object> rule)
      {
        Name = name;
        DataConstant = dataConstant;
        myRule = rule;
      }

      public string Name { get; }
      public object DataConstant { get; }
      public object Evaluate(IDataContext context) => myRule(context);
    }

    /// <summary>Lets the rule give its key's value in the contexts made here, while the lifetime lasts.</summary>
    public void RegisterDataRule<T>(Lifetime lifetime, DataRule<T> rule) where T : class =>
      RegisterDataRule(lifetime, rule.Name, rule.Constant, rule.GetValue);

    private List<Func<IDataContext, object>> RulesFor(object key)
    {
      var rules = new List<Func<IDataContext, object>>();
      lock (myRules)
        for (var i = myRules.Count - 1; i >= 0; i--)
          if (myRules[i].Key == key)
            rules.Add(myRules[i].Value);
      return rules;
    }
  }
}
