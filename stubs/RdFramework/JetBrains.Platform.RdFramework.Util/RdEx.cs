// Stand-in for the protocol framework's helpers on model members: fixed ids, binding, ids and printing of members that may be null.
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Base;

namespace JetBrains.Platform.RdFramework.Util
{
  public static class RdEx
  {
    /// <summary>Gives the entity a fixed id, the same on both sides.</summary>
    public static T Static<T>(this T entity, long id) where T : RdReactiveBase
    {
      entity.RdId = id;
      return entity;
    }

    public static void BindEx(this IRdBindable entity, Lifetime lifetime, IRdDynamic parent, string name) => entity?.Bind(lifetime, parent, name);

    public static void IdentifyEx(this IRdBindable entity, IIdentities ids) => entity?.Identify(ids);

    public static void PrintEx(this object value, PrettyPrinter printer) => printer.PrintValue(value);

    public static string PrintToString(this object value, int maxDepth = 10)
    {
      var printer = new PrettyPrinter {MaxDepth = maxDepth};
      printer.PrintValue(value);
      return printer.ToString();
    }
  }
}
