// Stand-in for the platform's data contexts of a settings store: the empty context, which writes to the application's
// layer.
using JetBrains.Application.DataContext;

namespace JetBrains.Application.Settings
{
  public static class SettingsStoreDataContextsEx
  {
    private static readonly DataContexts ourDataContexts = new DataContexts();

    extension(ISettingsStore store)
    {
      public DataContexts DataContexts => ourDataContexts;
    }
  }
}
