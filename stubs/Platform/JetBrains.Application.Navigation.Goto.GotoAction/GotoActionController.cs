// Stand-in for the platform's go-to popup of actions: the actions of the context it opens in, found by name (the action
// system's lookup, not rebuilt); the context is held for the action that runs.
using JetBrains.Application.DataContext;
using JetBrains.Application.Navigation.Goto.Controllers;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Navigation.Goto.GotoAction
{
  public class GotoActionController : GotoByNameController
  {
    private GotoActionController(Lifetime lifetime, GotoByNameModel model, IShellLocks locks, IDataContext context)
      : base(lifetime, model, locks)
    {
      Context = context;
    }

    public IDataContext Context { get; }

    public static GotoActionController CreateGotoActionController(Lifetime lifetime, IShellLocks locks, IDataContext context,
      GotoByNameModel model, ModalDialogStrategy strategy, DataContextHolder holder)
    {
      holder.Context = context;
      lifetime.OnTermination(() =>
      {
        if (holder.Context == context)
          holder.Context = null;
      });
      return new GotoActionController(lifetime, model, locks, context);
    }
  }
}
