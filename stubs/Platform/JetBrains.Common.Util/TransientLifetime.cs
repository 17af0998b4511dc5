// Stand-in for the platform's short lifetime that ends when it is disposed.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Common.Util
{
  public sealed class TransientLifetime : IDisposable
  {
    private readonly LifetimeDefinition myDefinition;

    public TransientLifetime()
    {
      myDefinition = new LifetimeDefinition();
    }

    /// <summary>The name is for reading only.</summary>
    public TransientLifetime(string name)
    {
      myDefinition = new LifetimeDefinition();
    }

    /// <summary>A lifetime that also ends with the parent.</summary>
    public TransientLifetime(Lifetime parent)
    {
      myDefinition = Lifetime.Define(parent);
    }

    public Lifetime Lifetime => myDefinition.Lifetime;

    public static implicit operator Lifetime(TransientLifetime lifetime) => lifetime.myDefinition.Lifetime;

    public void Dispose() => myDefinition.Terminate();
  }
}
