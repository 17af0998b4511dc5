// Stand-in for the platform's operators of data pipes: combining and filtering values, moving them to the thread pool
// or to the main thread, deferring them, and binding them to properties.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Threading;

namespace JetBrains.Common.Util.DataPipes
{
  public static class DataProviderEx
  {
    /// <summary>The handler gets each value with the one before it (the default for the first).</summary>
    public static void Subscribe<T>(this IDataProvider<T> source, Lifetime lifetime, Action<T, T> handler)
    {
      var gate = new object();
      var previous = default(T);
      source.Subscribe(lifetime, value =>
      {
        T before;
        lock (gate)
        {
          before = previous;
          previous = value;
        }
        handler(value, before);
      });
    }

    /// <summary>The handler gets each value; those that the source has when subscribed to (pushed at once) only when
    /// handleCurrent is set.</summary>
    public static void Subscribe<T>(this IDataProvider<T> source, Lifetime lifetime, Action<T> handler, bool handleCurrent)
    {
      var subscribing = true;
      source.Subscribe(lifetime, value =>
      {
        if (handleCurrent || !subscribing)
          handler(value);
      });
      subscribing = false;
    }

    /// <summary>The function of the latest values of the three, once each has one, anew on each value of any of them.</summary>
    public static IDataProvider<TResult> Combine<T1, T2, T3, TResult>(this IDataProvider<T1> first, IDataProvider<T2> second,
      IDataProvider<T3> third, Func<T1, T2, T3, TResult> combine) => new DataPipe<TResult>((lifetime, push) =>
    {
      var gate = new object();
      var values = new object[3];
      var have = new bool[3];

      void Update(int index, object value)
      {
        TResult result;
        lock (gate)
        {
          values[index] = value;
          have[index] = true;
          if (!have[0] || !have[1] || !have[2])
            return;
          result = combine((T1) values[0], (T2) values[1], (T3) values[2]);
        }
        push(result);
      }

      first.Subscribe(lifetime, value => Update(0, value));
      second.Subscribe(lifetime, value => Update(1, value));
      third.Subscribe(lifetime, value => Update(2, value));
    });

    /// <summary>The function of the latest values of the two properties, anew on each change of either.</summary>
    public static IDataProvider<TResult> CombineCustom<T1, T2, TResult>(this IProperty<T1> first, IProperty<T2> second, string name,
      Func<T1, T2, TResult> combine) =>
      first.ToDataProvider().Combine(second.ToDataProvider(), DataProviders.False, (value1, value2, _) => combine(value1, value2));

    /// <summary>Drops each value that equals the one passed on before it.</summary>
    public static IDataProvider<T> SkipIfEquals<T>(this IDataProvider<T> source) => new DataPipe<T>((lifetime, push) =>
    {
      var gate = new object();
      var passed = false;
      var last = default(T);
      source.Subscribe(lifetime, value =>
      {
        lock (gate)
        {
          if (passed && EqualityComparer<T>.Default.Equals(last, value))
            return;
          passed = true;
          last = value;
        }
        push(value);
      });
    });

    /// <summary>Passes each value on from a pool thread, in order, while both lifetimes live.</summary>
    public static IDataProvider<T> SwitchToThreadPool<T>(this IDataProvider<T> source, DataPipeLifetime pipeLifetime, UpdateValueLogic logic) =>
      new DataPipe<T>((lifetime, push) =>
      {
        var gate = new object();
        var last = Task.CompletedTask;
        source.Subscribe(lifetime, value =>
        {
          lock (gate)
            last = last.ContinueWith(__ =>
            {
              if (pipeLifetime.Lifetime.IsAlive)
                push(value);
            }, TaskScheduler.Default);
        });
      });

    /// <summary>Passes each value on from the dispatcher of the thread that subscribes (at once when the value comes on
    /// that thread and inPlace is set); a thread without a dispatcher gets the values where they come.</summary>
    public static IDataProvider<T> SwitchToMainThread<T>(this IDataProvider<T> source, bool inPlace) => new DataPipe<T>((lifetime, push) =>
    {
      var dispatcher = JetDispatcher.Current;
      source.Subscribe(lifetime, value =>
      {
        if (dispatcher == null || inPlace && dispatcher.CheckAccess())
          push(value);
        else
          dispatcher.BeginInvoke(nameof(SwitchToMainThread), () => push(value));
      });
    });

    /// <summary>Passes a value on once the delay has passed without a newer one, from the dispatcher of the thread that
    /// subscribes when it has one.</summary>
    public static IDataProvider<T> DeferUpdate<T>(this IDataProvider<T> source, TimeSpan delay) => new DataPipe<T>((lifetime, push) =>
    {
      var dispatcher = JetDispatcher.Current;
      var gate = new object();
      var version = 0;
      source.Subscribe(lifetime, value =>
      {
        int mine;
        lock (gate)
          mine = ++version;
        Task.Delay(delay).ContinueWith(__ =>
        {
          lock (gate)
            if (mine != version)
              return;
          if (dispatcher == null)
            push(value);
          else
            dispatcher.BeginInvoke(nameof(DeferUpdate), () => push(value));
        }, TaskScheduler.Default);
      });
    });

    /// <summary>A property that the token makes read-only and that takes each value of the source while the lifetime lives.</summary>
    public static IProperty<T> ToProperty<T>(this IDataProvider<T> source, Lifetime lifetime, string name, StandardPreconditions.ReadonlyToken token)
    {
      var property = new Property<T>(name).EnsureReadonly(token);
      source.FlowIntoReadonly(lifetime, property, token);
      return property;
    }

    /// <summary>The property's value and each change of it.</summary>
    public static IDataProvider<T> ToDataProvider<T>(this IProperty<T> property) => new DataPipe<T>((lifetime, push) =>
    {
      property.Change.Advise(lifetime, push);
      push(property.Value);
    });

    /// <summary>Sets each value of the source, through the token, into the read-only property while the lifetime lives.</summary>
    public static void FlowIntoReadonly<T>(this IDataProvider<T> source, Lifetime lifetime, IProperty<T> target, StandardPreconditions.ReadonlyToken token) =>
      source.Subscribe(lifetime, value => target.SetValue(value, token));
  }
}
