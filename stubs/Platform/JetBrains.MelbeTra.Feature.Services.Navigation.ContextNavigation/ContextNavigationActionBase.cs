// Stand-in for the platform's action of one provider of navigations: it is enabled while the provider offers a navigation
// in the context, and runs the first one offered.
using System;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation
{
  public abstract class ContextNavigationActionBase<TProvider> : IExecutableAction where TProvider : INavigateFromHereProvider
  {
    private static TProvider Provider => Activator.CreateInstance<TProvider>();

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) =>
      Provider.CreateWorkflow(context).Any();

    public void Execute(IDataContext context, DelegateExecute nextExecute) =>
      Provider.CreateWorkflow(context).FirstOrDefault()?.Execute();
  }
}
