// Stand-in for the platform's data context of the control that has the focus: the stand-in has no focused control, so
// the context answers through the data rules alone.
using JetBrains.Lifetimes;

namespace JetBrains.Application.DataContext
{
  public static class DataContextsActiveControlEx
  {
    public static IDataContext CreateOnActiveControl(this DataContexts dataContexts, Lifetime lifetime) => dataContexts.Empty;

    /// <summary>The context of the focused control (none here), over the first context, with the second's rules: the
    /// second context.</summary>
    public static IDataContext CreateOnActiveControl(this DataContexts dataContexts, Lifetime lifetime, IDataContext global, IDataContext withRules) => withRules;

    /// <summary>The application-wide context: the one of no rules but the contexts'.</summary>
    public static IDataContext CreateGlobal(this DataContexts dataContexts) => dataContexts.Empty;
  }
}
