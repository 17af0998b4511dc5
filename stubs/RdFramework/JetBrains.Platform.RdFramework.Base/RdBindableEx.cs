// Stand-in for the protocol framework's binding and ids of a model's members that may be null, as the model files
// call them by their class.
using JetBrains.Lifetimes;

namespace JetBrains.Platform.RdFramework.Base
{
  public static class RdBindableEx
  {
    public static void BindEx<T>(T entity, Lifetime lifetime, IRdDynamic parent, string name) => RdFrameworkEx.BindEx(entity, lifetime, parent, name);

    public static void IdentifyEx<T>(T entity, IIdentities ids) => RdFrameworkEx.IdentifyEx(entity, ids);
  }
}
