// Stand-in for the platform's lifetime: what is registered on it is undone when its definition terminates; the eternal lifetime never does.
using System;
using System.Threading;

namespace JetBrains.Lifetimes
{
  public readonly struct Lifetime
  {
    private readonly LifetimeDefinition myDefinition;

    internal Lifetime(LifetimeDefinition definition)
    {
      myDefinition = definition;
    }

    public static Lifetime Eternal => default;

    /// <summary>Two lifetimes are equal when they end together (one definition, or both eternal). A lifetime is a value
    /// and never equals null.</summary>
    public static bool operator ==(Lifetime left, Lifetime right) => left.myDefinition == right.myDefinition;

    public static bool operator !=(Lifetime left, Lifetime right) => !(left == right);

    /// <summary>A definition of a lifetime of its own, which ends on Terminate or Dispose.</summary>
    public static LifetimeDefinition Define() => new LifetimeDefinition();

    /// <summary>A lifetime that ends when either ends.</summary>
    public static Lifetime Intersect(Lifetime first, Lifetime second) => DefineIntersection(first, second).Lifetime;

    /// <summary>A lifetime that ends when either of the two ends.</summary>
    public static LifetimeDefinition DefineIntersection(Lifetime first, Lifetime second)
    {
      var definition = Define(first);
      second.OnTermination(definition.Terminate);
      return definition;
    }

    /// <summary>A definition of a lifetime nested in the given one: it ends on Terminate or when that one ends. The name is
    /// for reading only.</summary>
    public static LifetimeDefinition Define(Lifetime lifetime, string name = null)
    {
      var definition = new LifetimeDefinition();
      lifetime.OnTermination(definition.Terminate);
      return definition;
    }

    /// <summary>Runs the action with a definition nested in the given lifetime, which the action terminates when it is done
    /// with it, and hands the definition back. The name is for reading only.</summary>
    public static LifetimeDefinition Define(Lifetime lifetime, string name, Action<LifetimeDefinition> action)
    {
      var definition = Define(lifetime, name);
      action?.Invoke(definition);
      return definition;
    }

    /// <summary>Runs the action with a definition nested in the given lifetime, which the action terminates when it is done
    /// with it.</summary>
    public static void Define(Lifetime lifetime, Action<LifetimeDefinition> action) => action(Define(lifetime));

    /// <summary>Runs the action in a lifetime nested in the given one, and hands back the definition, for the caller to
    /// terminate. The name is for reading only.</summary>
    public static LifetimeDefinition Define(Lifetime lifetime, string name, Action<Lifetime> action)
    {
      var definition = Define(lifetime, name);
      action(definition.Lifetime);
      return definition;
    }

    public bool IsAlive => myDefinition == null || myDefinition.IsAlive;

    /// <summary>A token cancelled when the lifetime ends (never, for the eternal lifetime).</summary>
    public static implicit operator CancellationToken(Lifetime lifetime)
    {
      if (lifetime.myDefinition == null)
        return CancellationToken.None;
      var source = new CancellationTokenSource();
      lifetime.OnTermination(source.Cancel);
      return source.Token;
    }

    public void OnTermination(Action action)
    {
      myDefinition?.OnTermination(action);
    }

    /// <summary>Disposes the object when the lifetime ends.</summary>
    public void OnTermination(IDisposable disposable) => OnTermination(disposable.Dispose);

    public bool IsTerminated => !IsAlive;

    /// <summary>Runs the action when the lifetime ends, or at once when it has ended already.</summary>
    public void AddAction(Action action) => OnTermination(action);

    /// <summary>Runs the opening now and the closing when the lifetime ends.</summary>
    public void Bracket(Action opening, Action closing)
    {
      opening();
      OnTermination(closing);
    }

    /// <summary>A definition of a lifetime nested in this one: it ends on Terminate or when this one ends. The name is for
    /// reading only.</summary>
    public LifetimeDefinition CreateSubLifetimeDefinition(string name)
    {
      var definition = new LifetimeDefinition();
      OnTermination(definition.Terminate);
      return definition;
    }

    /// <summary>A lifetime nested in this one, which ends with it.</summary>
    public Lifetime CreateSubLifetime(string name) => CreateSubLifetimeDefinition(name).Lifetime;

    /// <summary>Disposes the object when the lifetime ends.</summary>
    public void AddDispose(IDisposable disposable) => OnTermination(disposable.Dispose);

    /// <summary>Runs the function within a lifetime nested in this one that ends when it returns (or when this one
    /// ends), and hands back its result.</summary>
    public T UsingNested<T>(Func<Lifetime, T> function)
    {
      var definition = CreateSubLifetimeDefinition("UsingNested");
      try
      {
        return function(definition.Lifetime);
      }
      finally
      {
        definition.Terminate();
      }
    }

    /// <summary>Runs the action within a lifetime that ends when it returns.</summary>
    public static void Using(Action<Lifetime> action) => Using<object>(lifetime =>
    {
      action(lifetime);
      return null;
    });

    /// <summary>Runs the function within a lifetime that ends when the task it gives ends, and hands back its result.</summary>
    public static async System.Threading.Tasks.Task<T> UsingAsync<T>(Func<Lifetime, System.Threading.Tasks.Task<T>> function)
    {
      var definition = new LifetimeDefinition();
      try
      {
        return await function(definition.Lifetime);
      }
      finally
      {
        definition.Terminate();
      }
    }

    /// <summary>Runs the function within a lifetime that ends when it returns, and hands back its result.</summary>
    public static T Using<T>(Func<Lifetime, T> function)
    {
      var definition = new LifetimeDefinition();
      try
      {
        return function(definition.Lifetime);
      }
      finally
      {
        definition.Terminate();
      }
    }

    /// <summary>A definition of a lifetime nested in this one.</summary>
    public LifetimeDefinition CreateNested() => CreateSubLifetimeDefinition("nested");
  }
}
