// Stand-in for the protocol framework's provider of data rules for a data constant that the IDE's side sends with an
// action.
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.Rider.Model;

namespace JetBrains.Platform.RdFramework.Actions.Backend
{
  public interface IRdDataRuleProvider
  {
    IEnumerable<IDataRule> GetDataRules(RdDataConstant constant);
  }
}
