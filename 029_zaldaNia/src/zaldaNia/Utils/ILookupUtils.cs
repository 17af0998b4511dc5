using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace zaldaNia.Utils
{
  /// <summary>
  /// Provides generic shortcuts for the <see cref="IContextLookup"/> methods, and for chain and
  /// decorator adding.
  /// </summary>
  public static class ILookupUtils
  {
    /// <summary>
    /// Returns the requested Lookup result for the context subject of the specified
    /// <paramref name="lookup"/> or <see langword="null" />.
    /// </summary>
    /// <typeparam name="TResult">The type of the lookup result.</typeparam>
    /// <param name="lookup">The <see cref="ILookup"/> instance that provides the result.</param>
    /// <returns>
    /// 	<see langword="null"/> or a non null instance of <see cref="TResult"/>-
    /// </returns>
    public static TResult? Lookup<TResult>(this ILookup lookup) where TResult : class
    {
      // A result that exists but has the wrong type is treated the same as a missing one and
      // yields null.
      return lookup.Lookup(typeof(TResult)) as TResult;
    }

    /// <summary>
    /// Returns the requested result for the context subject of the specified
    /// <paramref name="lookup"/> or throws an exception.
    /// </summary>
    /// <typeparam name="TResult">The type of the lookup result.</typeparam>
    /// <param name="lookup">The <see cref="ILookup"/> instance that provides the result.</param>
    /// <returns>
    /// A non null instance of <see cref="TResult"/>.
    /// </returns>
    /// <exception cref="KeyNotFoundException">
    /// If <paramref name="lookup"/> is unable to return the lookup result for the given key.
    /// </exception>
    public static TResult UnsafeLookup<TResult>(this ILookup lookup) where TResult : class
    {
      // A result of the wrong type also leads to the exception, not only a missing result.
      TResult? result = lookup.Lookup(typeof(TResult)) as TResult;
      if (result == null)
      {
        throw new KeyNotFoundException("Lookup did not yield an entry for " + typeof(TResult));
      }
      return result;
    }

    /// <summary>
    /// Returns the requested result for a specific lookup <paramref name="item"/> or <see langword="null" />.
    /// </summary>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    /// <param name="lookup">The <see cref="IContextLookup"/> instance that provides the result.</param>
    /// <param name="item">
    /// An object for which the lookup shall be performed. Usually this is a model item instance.
    /// </param>
    /// <returns>
    /// <see langword="null"/> or a non null instance of <typeparamref name="TResult"/>.
    /// </returns>
    public static TResult? Lookup<TResult>(this IContextLookup lookup, object item) where TResult : class
    {
      return lookup.Lookup(item, typeof(TResult)) as TResult;
    }

    /// <summary>
    /// Returns the requested result for a specific lookup <paramref name="item"/> or throws an exception.
    /// </summary>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    /// <param name="lookup">The <see cref="IContextLookup"/> instance that provides the result.</param>
    /// <param name="item">
    /// An object for which the lookup shall be performed. Usually this is a model item instance.
    /// </param>
    /// <returns>
    /// A non null instance of <typeparamref name="TResult"/>.
    /// </returns>
    /// <exception cref="KeyNotFoundException">
    /// If <paramref name="lookup"/> is unable to return the lookup result for the given key.
    /// </exception>
    public static TResult UnsafeLookup<TResult>(this IContextLookup lookup, object item)
        where TResult : class
    {
      TResult? result = lookup.Lookup(item, typeof(TResult)) as TResult;
      if (result == null)
      {
        throw new KeyNotFoundException("ContextLookup did not yield an entry for " + typeof(TResult));
      }
      return result;
    }

    /// <summary>
    /// Convenience method for adding the specified <typeparamref name="TContext"/> mapping.
    /// This method simplifies adding a new mapping, because only one type parameter needs to be specified.
    /// </summary>
    /// <typeparam name="TContext">The type to lookup.</typeparam>
    /// <typeparam name="TResult">The lookup result type and the factory function return type.</typeparam>
    /// <param name="decorator">
    /// The <see cref="ILookupDecorator"/> that represents the decorator chain.
    /// </param>
    /// <param name="factory">
    /// A <see cref="Func{T,TResult}"/> factory that creates a result instance for the given context.
    /// </param>
    /// <param name="nullIsFallback">
    /// Indicates whether a <see langword="null"/> result from the factory or <see cref="IContextLookup"/>
    /// instance shall be forwarded to subsequent consumers.
    /// This argument is <see langword="true"/> by default.
    /// </param>
    /// <returns>An instance of <see cref="ILookupItem"/> that represents the just added mappping.</returns>
    public static ILookupItem? Add<TContext, TResult>(
      this ILookupDecorator? decorator,
      Func<TContext, TResult> factory,
      bool nullIsFallback = true)
      where TResult : class
    {
      // When the decorator is null or declines this context type, nothing is registered and null
      // is returned. Callers must handle that null.
      if (decorator != null && decorator.TakesDecoratorFor(typeof(TContext)))
      {
        var result = new ContextLookupItem<TContext, TResult>(factory, nullIsFallback);
        decorator.AddConsumer(typeof(TContext), result);
        return result;
      }
      return null;
    }


    /// <summary>
    /// Convenience method for adding the specified <typeparamref name="TContext"/> mapping.
    /// This method simplifies adding a new mapping, because only one type parameter needs to be specified.
    ///
    /// This variant needs a non-<see langword="null"/> <see cref="ILookupChain"/>
    /// </summary>
    /// <typeparam name="TContext">The type to lookup.</typeparam>
    /// <typeparam name="TResult">The lookup result type and the factory function return type.</typeparam>
    /// <param name="chain">The <see cref="ILookupChain"/> to add the implementation for the
    /// specfied context type lookup.</param>
    /// <param name="factory">
    /// A <see cref="Func{T,TResult}"/> factory that creates a result instance for the given context.
    /// </param>
    /// <param name="nullIsFallback">
    /// Indicates whether a <see langword="null"/> result from the factory or <see cref="IContextLookup"/>
    /// instance shall be forwarded to subsequent consumers.
    /// This argument is <see langword="true"/> by default.
    /// </param>
    /// <returns>An instance of <see cref="ILookupItem"/> that represents the just added mappping.</returns>
    public static ILookupItem Add<TContext, TResult>(
      this ILookupChain chain,
      Func<TContext, TResult> factory,
      bool nullIsFallback = true)
      where TResult : class
    {
      // The chain overload always registers its item, because there is no check that the chain
      // accepts the context type.
      var result = new ContextLookupItem<TContext, TResult>(factory, nullIsFallback);
      chain.Add(result);
      return result;
    }

    /// <summary>
    /// Convenience method for adding the specified <typeparamref name="TContext"/> mapping.
    /// This method simplifies adding a new mapping, because only one type parameter needs to be specified.
    /// </summary>
    /// <typeparam name="TContext">The type to lookup.</typeparam>
    /// <typeparam name="TResult">The lookup result type and the factory function return type.</typeparam>
    /// <param name="decorator">
    /// The <see cref="ILookupDecorator"/> that represents the decorator chain.
    /// </param>
    /// <param name="wrapperFactory">
    /// A <see cref="Func{T1,T2,TResult}"/> factory that decorates a result instance for the given
    /// context. The method is called with the context and the next implementation from the
    /// chain/decorator which may be <see langword="null"/>.
    /// </param>
    /// <param name="decorateNull">
    /// Indicates whether the decorator shall be called even if the wrapped implementation returned
    /// <see langword="null"/><p/>
    /// The default value is <see langword="true"/>.
    /// </param>
    /// <returns>An instance of <see cref="ILookupItem"/> that represents the just added mappping.</returns>
    public static ILookupItem? Add<TContext, TResult>(
      this ILookupDecorator? decorator,
      Func<TContext, TResult?, TResult?> wrapperFactory,
      bool decorateNull = true)
      where TResult : class
    {
      // Same gate as the factory overload: a null result means the wrapper was not installed.
      if (decorator != null && decorator.TakesDecoratorFor(typeof(TContext)))
      {
        var result = new ContextLookupWrapper<TContext, TResult>(wrapperFactory, decorateNull);
        decorator.AddConsumer(typeof(TContext), result);
        return result;
      }
      return null;
    }

    /// <summary>
    /// Convenience method for adding the specified <typeparamref name="TContext"/> mapping.
    /// This method simplifies adding a new mapping, because only one type parameter needs to be specified.
    ///
    /// This variant needs a non-<see langword="null"/> <see cref="ILookupChain"/>
    /// </summary>
    /// <typeparam name="TContext">The type to lookup.</typeparam>
    /// <typeparam name="TResult">The lookup result type and the factory function return type.</typeparam>
    /// <param name="chain">The <see cref="ILookupChain"/> to add the implementation for the
    /// specfied context type lookup.</param>
    /// <param name="wrapperFactory">
    /// A <see cref="Func{T1,T2,TResult}"/> factory that decorates a result instance for the given
    /// context. The method is called with the context and the next implementation from the
    /// chain/decorator which may be <see langword="null"/>.
    /// </param>
    /// <param name="decorateNull">
    /// Indicates whether the decorator shall be called even if the wrapped implementation returned
    /// <see langword="null"/>
    /// </param>
    /// <returns>An instance of <see cref="ILookupItem"/> that represents the just added mappping.</returns>
    public static ILookupItem Add<TContext, TResult>(
      this ILookupChain chain,
      Func<TContext, TResult?, TResult?> wrapperFactory,
      bool decorateNull = false)
      where TResult : class
    {
      var result = new ContextLookupWrapper<TContext, TResult>(wrapperFactory, decorateNull);
      chain.Add(result);
      return result;
    }

    /// <summary>
    /// Convenience method for adding the specified <typeparamref name="TContext"/> mapping.
    /// This method simplifies adding a new mapping, because only one type parameter needs to be specified.
    /// </summary>
    /// <typeparam name="TContext">The type to lookup.</typeparam>
    /// <typeparam name="TResult">The lookup result type and the factory function return type.</typeparam>
    /// <param name="decorator">
    /// The <see cref="ILookupChain"/> that represents the decorator chain.
    /// </param>
    /// <param name="result">
    /// The instance to return when lookup yields <typeparamref name="TContext"/> .
    /// </param>
    /// <returns>An instance of <see cref="ILookupItem"/> that represents the just added mappping.</returns>
    public static ILookupItem? AddResult<TContext, TResult>(
      this ILookupDecorator? decorator,
      TResult result)
      where TResult : class
    {
      // The item matches on TResult alone. TContext only selects which decorator entry it is
      // attached to.
      if (decorator != null && decorator.TakesDecoratorFor(typeof(TContext)))
      {
        var item = new ResultLookupItem(typeof(TResult), result);
        decorator.AddConsumer(typeof(TContext), item);
        return item;
      }
      return null;
    }


    /// <summary>
    /// Convenience method for adding a fixed result for lookups of type <typeparamref name="TResult"/>.
    /// </summary>
    /// <typeparam name="TResult">The lookup result type.</typeparam>
    /// <param name="chain">
    /// The <see cref="ILookupChain"/> that represents the ILookup chain.
    /// </param>
    /// <param name="result">
    /// The instance to return when <typeparamref name="TResult"/> is looked up.
    /// </param>
    /// <returns>An instance of <see cref="ILookupItem"/> that represents the just added mappping.</returns>
    public static ILookupItem AddResult<TResult>(
      this ILookupChain chain,
      TResult result)
      where TResult : class
    {
      var item = new ResultLookupItem(typeof(TResult), result);
      chain.Add(item);
      return item;
    }

    /// <summary>
    /// A chain link that answers lookups for TResult when the context is a TContext and passes
    /// every other request on to the next consumer.
    /// </summary>
    private sealed class ContextLookupItem<TContext, TResult> : ILookupItem, IContextLookup where TResult : class
    {
      private readonly Func<TContext, TResult?> factory;
      private readonly bool forwardNull;

      public ContextLookupItem(Func<TContext, TResult?> factory, bool forwardNull)
      {
        this.factory = factory;
        this.forwardNull = forwardNull;
      }

      public object? Lookup(object context, Type key)
      {
        if (key == typeof(TResult) && context is TContext)
        {
          TResult? result = factory((TContext)context);
          if (result != null)
          {
            return result;
          }
          // When a null result is not forwarded, the request ends here with null, and consumers
          // further down are never asked.
          if (!forwardNull)
          {
            return null;
          }
        }
        if (consumer != null)
        {
          return consumer.Lookup(context, key);
        }
        return null;
      }

      private IContextLookup? consumer;

      public void AddConsumer(IContextLookup consumer)
      {
        this.consumer = consumer;
      }
    }

    /// <summary>
    /// A chain link that returns a fixed result for its key, whatever the context. Any other key is
    /// passed on.
    /// </summary>
    private sealed class ResultLookupItem : ILookupItem, IContextLookup
    {
      private readonly Type key;
      private readonly object? result;

      public ResultLookupItem(Type key, object? result)
      {
        this.key = key;
        this.result = result;
      }

      public object? Lookup(object context, Type key)
      {
        // The key must match exactly, so a lookup for a base type or an interface of the stored
        // type is passed on instead of answered.
        if (this.key == key)
        {
          return result;
        }

        if (consumer != null)
        {
          return consumer.Lookup(context, key);
        }
        return null;
      }

      private IContextLookup? consumer;

      /// <summary>
      /// Each link keeps a single consumer, so a second call replaces the first one rather than
      /// adding to it.
      /// </summary>
      public void AddConsumer(IContextLookup consumer)
      {
        this.consumer = consumer;
      }
    }

    /// <summary>
    /// A chain link that asks the rest of the chain first and then lets wrapperFactory decorate or
    /// replace that answer.
    /// </summary>
    private sealed class ContextLookupWrapper<TContext, TResult> : ILookupItem, IContextLookup where TResult : class
    {
      private IContextLookup? consumer;
      private readonly Func<TContext, TResult?, TResult?> wrapperFactory;
      private readonly bool decorateNull;



      public ContextLookupWrapper(Func<TContext, TResult?, TResult?> wrapperFactory, bool decorateNull)
      {
        this.wrapperFactory = wrapperFactory;
        this.decorateNull = decorateNull;
      }

      public void AddConsumer(IContextLookup consumer)
      {
        this.consumer = consumer;
      }

      public object? Lookup(object context, Type key)
      {
        object? result;
        if (consumer != null)
        {
          // The downstream lookup always runs first, even for keys or contexts this wrapper does
          // not handle.
          result = consumer.Lookup(context, key);
        }
        else
        {
          result = null;
        }
        if (context is TContext)
        {
          if (key == typeof(TResult))
          {
            // Without decorateNull, a missing downstream result stays null and the factory is not
            // called.
            if (result == null && !decorateNull)
            {
              return null;
            }
            // The cast to TResult throws if a downstream link returned an object of a different
            // type for this key.
            return wrapperFactory((TContext)context, (TResult?)result);
          }
        }       
        return result;
      }
    }
  }
}
