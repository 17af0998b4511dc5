// Stand-in for the protocol framework's maker of the data context of an action that the IDE's side sends: the rules
// that the providers give for its constants, and the container of the components, while the lifetime lasts.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model;

namespace JetBrains.Platform.RdFramework.Actions.Backend
{
  public class RdDataContextFactory
  {
    private readonly DataContexts myDataContexts;
    private readonly IEnumerable<IRdDataRuleProvider> myProviders;
    private readonly IComponentContainer myContainer;

    public RdDataContextFactory(DataContexts dataContexts, IEnumerable<IRdDataRuleProvider> providers, IComponentContainer container)
    {
      myDataContexts = dataContexts;
      myProviders = providers;
      myContainer = container;
    }

    public IDataContext CreateDataContextFrom(Lifetime lifetime, IEnumerable<RdDataConstant> constants)
    {
      var rules = constants.SelectMany(constant => myProviders.SelectMany(provider => provider.GetDataRules(constant))).ToList();
      rules.Add(new DataRule<IComponentContainer>("Components", DataContextComponentsEx.ComponentContainer, myContainer));
      return myDataContexts.CreateWithDataRules(lifetime, rules);
    }
  }
}
