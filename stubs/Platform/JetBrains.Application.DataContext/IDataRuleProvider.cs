// Stand-in for the platform's control that provides data rules to the actions run over it.
using System.Collections.Generic;

namespace JetBrains.Application.DataContext
{
  public interface IDataRuleProvider
  {
    IEnumerable<IDataRule> GetDataRules();
  }
}
