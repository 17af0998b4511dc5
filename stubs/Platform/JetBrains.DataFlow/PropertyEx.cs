// Stand-in for the platform's helpers of properties.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class PropertyEx
  {
    /// <summary>Calls the handler for the value now and for each later value that is not null, with a lifetime that
    /// ends when the value changes or the given lifetime ends.</summary>
    public static void WhenNotNull<T>(this IProperty<T> property, Lifetime lifetime, Action<Lifetime, T> handler) where T : class
    {
      var valueLifetimes = new SequentialLifetimes(lifetime);
      void OnValue(T value)
      {
        if (value == null)
          valueLifetimes.TerminateCurrent();
        else
          valueLifetimes.Next(valueLifetime => handler(valueLifetime, value));
      }
      property.Change.Advise(lifetime, OnValue);
      if (property.Value != null)
        OnValue(property.Value);
    }
      /// <summary>Sets the value while the lifetime lasts; the value before comes back when it ends.</summary>
    public static void SetValue<T>(this IProperty<T> property, Lifetime lifetime, T value)
    {
      var before = property.Value;
      property.Value = value;
      lifetime.OnTermination(() => property.Value = before);
    }

    /// <summary>As above; the change's context (who sets it) is not kept.</summary>
    public static void SetValue<T>(this IProperty<T> property, Lifetime lifetime, T value, object context) =>
      property.SetValue(lifetime, value);
    /// <summary>Calls the handler each time the value becomes true (now too, if it is), with a lifetime that ends when
    /// it becomes false again or the given lifetime ends.</summary>
    public static void WhenTrue(this IProperty<bool> property, Lifetime lifetime, Action<Lifetime> handler)
    {
      var trueLifetimes = new SequentialLifetimes(lifetime);
      void OnValue(bool value)
      {
        if (value)
          trueLifetimes.Next(handler);
        else
          trueLifetimes.TerminateCurrent();
      }
      property.Change.Advise(lifetime, OnValue);
      if (property.Value)
        OnValue(true);
    }

    /// <summary>The target takes the source's value now and on each change, while the lifetime lives.</summary>
    public static void FlowInto<T>(this IProperty<T> source, Lifetime lifetime, IProperty<T> target) => source.FlowInto(lifetime, target, value => value);

    /// <summary>The target takes the source's value, converted, now and on each change, while the lifetime lives.</summary>
    public static void FlowInto<TSource, TTarget>(this IProperty<TSource> source, Lifetime lifetime, IProperty<TTarget> target, Func<TSource, TTarget> convert)
    {
      target.Value = convert(source.Value);
      source.Change.Advise(lifetime, value => target.Value = convert(value));
    }

    /// <summary>Calls the handler with the value now and with each new one, with a lifetime that ends when the value
    /// changes or the given lifetime ends.</summary>
    public static void ForEachValue<T>(this IProperty<T> property, Lifetime lifetime, Action<Lifetime, T> handler)
    {
      var valueLifetimes = new SequentialLifetimes(lifetime);
      property.Change.Advise(lifetime, value => valueLifetimes.Next(valueLifetime => handler(valueLifetime, value)));
      valueLifetimes.Next(valueLifetime => handler(valueLifetime, property.Value));
    }

    /// <summary>The property, whose changes from now on must come on the calling thread.</summary>
    public static Property<T> EnsureThisThread<T>(this Property<T> property) => property.EnsureThisThread(Lifetime.Eternal);

    /// <summary>The property, whose changes from now on, while the lifetime lives, must come on the calling thread.</summary>
    public static Property<T> EnsureThisThread<T>(this Property<T> property, Lifetime lifetime)
    {
      var thread = System.Threading.Thread.CurrentThread;
      property.Change.Advise(lifetime, _ =>
      {
        if (System.Threading.Thread.CurrentThread != thread)
          throw new InvalidOperationException($"The property {property.Id} changes only on the thread {thread.ManagedThreadId}.");
      });
      return property;
    }

    /// <summary>The target takes the source's value now and on each change, later on the dispatcher's thread, while the
    /// lifetime lives.</summary>
    public static void FlowDeferredInto<T>(this IProperty<T> source, Lifetime lifetime, JetBrains.Threading.JetDispatcher dispatcher, IProperty<T> target)
    {
      void Defer(T value) => dispatcher.BeginInvoke("FlowDeferredInto " + target.Id, () =>
      {
        if (lifetime.IsAlive)
          target.Value = value;
      });
      source.Change.Advise(lifetime, Defer);
      Defer(source.Value);
    }

    /// <summary>Logs each change of the property, as verbose records of the owner's category, while the lifetime lives.</summary>
    public static void LogChanges<T>(this IProperty<T> property, Lifetime lifetime, object owner)
    {
      var logger = JetBrains.Util.Logging.Logger.GetLogger(owner.GetType());
      property.Change.Advise(lifetime, value => JetBrains.Util.LoggerEx.Verbose(logger, "{0} = {1}", property.Id, value));
    }

    /// <summary>Logs each change of the property to the logger at the level, while the lifetime lives.</summary>
    public static void LogChanges<T>(this IProperty<T> property, Lifetime lifetime, JetBrains.Util.ILogger logger, JetBrains.Util.LoggingLevel level) =>
      property.Change.Advise(lifetime, value => logger.Log(level, $"{property.Id} = {value}"));

    /// <summary>Calls the handler each time the property takes the value (now too, if it has it), with a lifetime that
    /// ends when it takes another value or the given lifetime ends.</summary>
    public static void When<T>(this IProperty<T> property, Lifetime lifetime, T value, Action<Lifetime> handler)
    {
      var valueLifetimes = new SequentialLifetimes(lifetime);
      void OnValue(T newValue)
      {
        if (Equals(newValue, value))
          valueLifetimes.Next(handler);
        else
          valueLifetimes.TerminateCurrent();
      }
      property.Change.Advise(lifetime, OnValue);
      if (Equals(property.Value, value))
        OnValue(value);
    }

    /// <summary>As WhenNotNull, under the name that other callers use.</summary>
    public static void ForEachValue_NotNull<T>(this IProperty<T> property, Lifetime lifetime, Action<Lifetime, T> handler) where T : class =>
      property.WhenNotNull(lifetime, handler);
}
}
