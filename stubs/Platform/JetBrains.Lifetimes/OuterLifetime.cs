// Stand-in for the platform's lifetime nested in an outer one: it ends with the outer one, or when terminated; a
// lifetime handed on as the outer one of what is made under it.
namespace JetBrains.Lifetimes
{
  public readonly struct OuterLifetime
  {
    public OuterLifetime(Lifetime lifetime) => Lifetime = lifetime;

    /// <summary>The lifetime handed on.</summary>
    public Lifetime Lifetime { get; }

    public static implicit operator OuterLifetime(Lifetime lifetime) => new OuterLifetime(lifetime);

    public static LifetimeDefinition Define(LifetimeDefinition outer) => Lifetime.Define(outer.Lifetime);

    /// <summary>A definition nested in the outer lifetime; the name is for reading only.</summary>
    public static LifetimeDefinition Define(OuterLifetime outer, string name) => Lifetime.Define(outer.Lifetime, name);
  }
}
