// Stand-in for the platform's data context of the application's state, whatever control has the focus: the
// application-wide one.
using JetBrains.Application.DataContext;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Actions.ActionManager
{
  public static class DataContextsApplicationWideEx
  {
    public static IDataContext CreateOnApplicationWideState(this DataContexts dataContexts, Lifetime lifetime) => dataContexts.Empty;
  }
}
