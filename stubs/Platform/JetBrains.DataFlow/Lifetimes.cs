// Stand-in for the platform's lifetime helpers: runs code within a lifetime that ends when the code returns; a nested
// lifetime is defined as the older definition that is its lifetime at the same time.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class Lifetimes
  {
    /// <summary>A lifetime nested in the given one: it ends on Terminate or when the outer one ends.</summary>
    public static ObsoleteLifetimeAndDefinitionAtTheSameTime Define(Lifetime lifetime, string id = null)
    {
      var definition = new ObsoleteLifetimeAndDefinitionAtTheSameTime();
      lifetime.OnTermination(definition.Terminate);
      return definition;
    }

    /// <summary>A lifetime of its own that ends only on Terminate; the id and logger are for reading only.</summary>
    public static LifetimeDefinition Define(string id, JetBrains.Util.ILogger logger) => new LifetimeDefinition();

    /// <summary>A lifetime that ends when either of the two ends.</summary>
    public static LifetimeDefinition CreateIntersection2(Lifetime first, Lifetime second)
    {
      var definition = new LifetimeDefinition();
      first.OnTermination(definition.Terminate);
      second.OnTermination(definition.Terminate);
      return definition;
    }

    /// <summary>A lifetime that ends when either of the two ends.</summary>
    public static Lifetime CreateIntersection(Lifetime first, Lifetime second) => CreateIntersection2(first, second).Lifetime;

    public static void Using(Action<Lifetime> action) => Lifetime.Using(action);

    /// <summary>Runs the function within a lifetime that ends when it returns, and hands back its result.</summary>
    public static T Using<T>(Func<Lifetime, T> function) => Lifetime.Using(function);
  }
}
