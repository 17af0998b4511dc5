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
  }
}
