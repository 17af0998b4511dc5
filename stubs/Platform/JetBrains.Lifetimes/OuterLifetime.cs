// Stand-in for the platform's lifetime nested in an outer one: it ends with the outer one, or when terminated.
namespace JetBrains.Lifetimes
{
  public static class OuterLifetime
  {
    public static LifetimeDefinition Define(LifetimeDefinition outer) => Lifetime.Define(outer.Lifetime);
  }
}
