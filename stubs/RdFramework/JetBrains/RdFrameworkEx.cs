// Stand-in for the protocol framework's helpers on a model's members, reachable from every namespace under JetBrains
// (model files call them with no using of the framework): printing, binding and ids of members that may be null, and
// fixed ids.
using System.Collections;
using System.Collections.Generic;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;

namespace JetBrains
{
  public static class RdFrameworkEx
  {
    public static void PrintEx(this object value, PrettyPrinter printer) => printer.PrintValue(value);

    /// <summary>A bindable value is bound, and so is each bindable item of a list; plain values need no binding.</summary>
    public static void BindEx<T>(this T value, Lifetime lifetime, IRdDynamic parent, string name)
    {
      if (value is IRdBindable entity)
        entity.Bind(lifetime, parent, name);
      else if (value is IEnumerable items && !(value is string))
        foreach (var item in items)
          (item as IRdBindable)?.Bind(lifetime, parent, name);
    }

    /// <summary>A bindable value gets its ids, and so does each bindable item of a list.</summary>
    public static void IdentifyEx<T>(this T value, IIdentities ids)
    {
      if (value is IRdBindable entity)
        entity.Identify(ids);
      else if (value is IEnumerable items && !(value is string))
        foreach (var item in items)
          (item as IRdBindable)?.Identify(ids);
    }

    /// <summary>Each item of a list of bindable values is bound under the name.</summary>
    public static void Bind<T>(this IEnumerable<T> items, Lifetime lifetime, IRdDynamic parent, string name) where T : IRdBindable
    {
      foreach (var item in items)
        item.Bind(lifetime, parent, name);
    }

    public static void Identify<T>(this IEnumerable<T> items, IIdentities ids) where T : IRdBindable
    {
      foreach (var item in items)
        item.Identify(ids);
    }

    /// <summary>Gives the entity a fixed id, the same on both sides.</summary>
    public static T Static<T>(this T entity, long id) where T : RdReactiveBase
    {
      entity.RdId = id;
      return entity;
    }
  }
}
