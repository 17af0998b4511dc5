// Stand-in for the platform's finder of data rules: those in force, registered with the data contexts.
using System.Collections.Generic;

namespace JetBrains.Application.DataContext
{
  public class FindDataRules
  {
    private readonly DataContexts myDataContexts;

    public FindDataRules(DataContexts dataContexts)
    {
      myDataContexts = dataContexts;
    }

    /// <summary>The last registered first.</summary>
    public IEnumerable<IDataRule> FindActiveDataRules() => myDataContexts.RegisteredRules();

    /// <summary>The rules of the control and of the controls that hold it that provide data rules, the control's
    /// own first.</summary>
    public IEnumerable<IDataRule> FindDataRulesInControl(System.Windows.Forms.Control control)
    {
      var rules = new List<IDataRule>();
      for (var current = control; current != null; current = current.Parent)
        if (current is IDataRuleProvider provider)
          rules.AddRange(provider.GetDataRules());
      return rules;
    }
  }
}
