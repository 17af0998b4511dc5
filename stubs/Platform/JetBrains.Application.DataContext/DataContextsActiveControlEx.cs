// Stand-in for the platform's data context of the control that has the focus: the stand-in has no focused control, so
// the context answers through the data rules alone.
using JetBrains.Lifetimes;

namespace JetBrains.Application.DataContext
{
  public static class DataContextsActiveControlEx
  {
    public static IDataContext CreateOnActiveControl(this DataContexts dataContexts, Lifetime lifetime) => dataContexts.Empty;
  }
}
