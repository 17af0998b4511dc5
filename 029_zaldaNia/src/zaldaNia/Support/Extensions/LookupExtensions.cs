/*
 * Builds and queries chains of lookups that map a requested type, optionally in the context of an
 * item, to an object. The Get methods cast each answer with as, so a missing entry or one of
 * another type yields null, or a KeyNotFoundException in the Required variants. Add and AddResult
 * wrap a resolver, a wrapper delegate or a fixed result in a nested IChainedLookup, then append it
 * to a LookupChain or register it on an ILookupRegistry under the context type. Each link consults
 * the ITypeLookup set by SetNext for requests it does not settle itself, using null when none was
 * set.
 */
using System;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Support.Extensions
{
  public static class LookupExtensions
  {
    [CanBeNull]
    public static T Get<T>([NotNull] this ILookupSource lookup) where T : class
    {
      return lookup.Lookup(typeof (T)) as T;
    }

    [NotNull]
    public static T GetRequired<T>([NotNull] this ILookupSource lookup) where T : class
    {
      var result = lookup.Lookup(typeof (T)) as T;
      // Null here covers both no entry and an entry that is not a T, since the as cast above turns
      // either into null.
      if (result == null)
      {
        throw new System.Collections.Generic.KeyNotFoundException("Lookup did not yield an entry for " + typeof (T));
      }
      return result;
    }

    [CanBeNull]
    public static T GetFor<T>([NotNull] this ITypeLookup lookup, object item) where T : class
    {
      return lookup.Lookup(item, typeof (T)) as T;
    }

    [NotNull]
    public static T GetRequiredFor<T>([NotNull] this ITypeLookup lookup, object item) where T : class
    {
      var result = lookup.Lookup(item, typeof (T)) as T;
      if (result == null)
      {
        throw new System.Collections.Generic.KeyNotFoundException("ContextLookup did not yield an entry for " + typeof (T));
      }
      return result;
    }

    [CanBeNull]
    public static IChainedLookup Add<TContext, TResult>([CanBeNull] this ILookupRegistry decorator, [NotNull] ContextResolver<TResult, TContext> factory) where TResult : class
    {
      return Add<TContext, TResult>(decorator, factory, true);
    }

    [CanBeNull]
    public static IChainedLookup Add<TContext, TResult>([CanBeNull] this ILookupRegistry decorator, [NotNull] ContextResolver<TResult, TContext> factory, bool nullIsFallback) where TResult : class
    {
      // A null registry, or one with no lookup registered for TContext, makes this return null and
      // leaves the resolver unused.
      if (decorator != null)
      {
        // The body returns on its first pass, so this loop runs at most once and acts as an if on
        // HasLookup.
        while (decorator.HasLookup(typeof (TContext)))
        {
          IChainedLookup inner = new FactoryLookup<TContext, TResult>(factory, nullIsFallback);
          decorator.RegisterLookup(typeof (TContext), inner);
          return inner;
        }
      }
      return null;
    }

    [NotNull]
    public static IChainedLookup Add<TContext, TResult>([NotNull] this LookupChain chain, [NotNull] ContextResolver<TResult, TContext> factory) where TResult : class
    {
      return Add<TContext, TResult>(chain, factory, true);
    }

    [NotNull]
    public static IChainedLookup Add<TContext, TResult>([NotNull] this LookupChain chain, [NotNull] ContextResolver<TResult, TContext> factory, bool nullIsFallback) where TResult : class
    {
      var inner = new FactoryLookup<TContext, TResult>(factory, nullIsFallback);
      chain.Add(inner);
      return inner;
    }

    [CanBeNull]
    public static IChainedLookup Add<TContext, TResult>([CanBeNull] this ILookupRegistry decorator, [NotNull] ExtensionOverride<TContext, TResult> wrapperFactory, bool decorateNull) where TResult : class
    {
      if (decorator != null)
      {
        while (decorator.HasLookup(typeof (TContext)))
        {
          IChainedLookup inner = new WrapperDecorator<TContext, TResult>(wrapperFactory, decorateNull);
          decorator.RegisterLookup(typeof (TContext), inner);
          return inner;
        }
      }
      return null;
    }

    /// <summary>
    /// Defaults decorateNull to false here, whereas the ILookupRegistry overload taking no flag
    /// passes true.
    /// </summary>
    [NotNull]
    public static IChainedLookup Add<TContext, TResult>([NotNull] this LookupChain chain, [NotNull] ExtensionOverride<TContext, TResult> wrapperFactory) where TResult : class
    {
      return Add<TContext, TResult>(chain, wrapperFactory, false);
    }

    [NotNull]
    public static IChainedLookup Add<TContext, TResult>([NotNull] this LookupChain chain, [NotNull] ExtensionOverride<TContext, TResult> wrapperFactory, bool decorateNull) where TResult : class
    {
      var inner = new WrapperDecorator<TContext, TResult>(wrapperFactory, decorateNull);
      chain.Add(inner);
      return inner;
    }

    [CanBeNull]
    public static IChainedLookup Add<TContext, TResult>([CanBeNull] this ILookupRegistry decorator, [NotNull] ExtensionOverride<TContext, TResult> wrapperFactory) where TResult : class
    {
      return Add<TContext, TResult>(decorator, wrapperFactory, true);
    }

    /// <summary>
    /// Registers a fixed result under TContext that answers requests for exactly typeof(TResult),
    /// whatever the item; it returns null and registers nothing unless the registry already has a
    /// lookup for TContext.
    /// </summary>
    [CanBeNull]
    public static IChainedLookup AddResult<TContext, TResult>([CanBeNull] this ILookupRegistry decorator, TResult result) where TResult : class
    {
      if (decorator != null)
      {
        while (decorator.HasLookup(typeof (TContext)))
        {
          IChainedLookup inner = new TypeLookup(typeof (TResult), result);
          decorator.RegisterLookup(typeof (TContext), inner);
          return inner;
        }
      }
      return null;
    }

    [NotNull]
    public static IChainedLookup AddResult<TResult>([NotNull] this LookupChain chain, TResult result) where TResult : class
    {
      var inner = new TypeLookup(typeof (TResult), result);
      chain.Add(inner);
      return inner;
    }

    /// <summary>
    /// Link that answers requests for exactly T1 with an item of runtime type T0 by calling the
    /// resolver; nullIsFallback decides whether a null from the resolver ends the search or passes
    /// it on.
    /// </summary>
    private sealed class FactoryLookup<T0, T1> : IChainedLookup where T1 : class
    {
      private readonly ContextResolver<T1, T0> objectContextFactory;
      private readonly bool nullIsFallback;
      private ITypeLookup next;

      public FactoryLookup(ContextResolver<T1, T0> factory, bool fallback)
      {
        objectContextFactory = factory;
        nullIsFallback = fallback;
      }

      public object Lookup(object item, Type type)
      {
        // Type equality, not assignability: a request for a base type or interface of T1 is
        // forwarded rather than resolved here.
        if (type == typeof (T1))
        {
          // A null item fails this test and is forwarded, so the resolver never receives null.
          if (item is T0)
          {
            var result = objectContextFactory((T0) item);
            // With nullIsFallback true a null falls through to next; with false null is returned
            // even if a later link could answer.
            if (result == null)
            {
              if (nullIsFallback)
              {
                if (next != null)
                {
                  return next.Lookup(item, type);
                }
                return null;
              }
              return null;
            }
            else
            {
              return result;
            }
          }
          else
          {
            if (next != null)
            {
              return next.Lookup(item, type);
            }
            else
            {
              return null;
            }
          }
        }

        if (next != null)
        {
          return next.Lookup(item, type);
        }
        else
        {
          return null;
        }
      }

      public void SetNext(ITypeLookup next)
      {
        this.next = next;
      }
    }

    /// <summary>
    /// Link that returns a fixed object for one exact type regardless of the item; if that object
    /// is null, a matching request still returns null without consulting next.
    /// </summary>
    internal sealed class TypeLookup : IChainedLookup
    {
      private readonly Type type;
      private readonly object result;
      private ITypeLookup next;

      public TypeLookup(Type type, object result)
      {
        this.type = type;
        this.result = result;
      }

      public object Lookup(object item, Type type)
      {
        if (this.type == type)
        {
          return result;
        }
        if (next != null)
        {
          return next.Lookup(item, type);
        }
        else
        {
          return null;
        }
      }

      public void SetNext(ITypeLookup next)
      {
        this.next = next;
      }
    }

    /// <summary>
    /// Link that post-processes the rest of the chain: it always asks next first, then lets the
    /// wrapper replace that answer for T1 requests with a T0 item.
    /// </summary>
    private sealed class WrapperDecorator<T0, T1> : IChainedLookup where T1 : class
    {
      private ITypeLookup next;
      private readonly ExtensionOverride<T0, T1> decorator;
      private readonly bool decorateNull;

      public WrapperDecorator(ExtensionOverride<T0, T1> decorator, bool decorateNull)
      {
        this.decorator = decorator;
        this.decorateNull = decorateNull;
      }

      public object Lookup(object item, Type type)
      {
        object result = next != null ? next.Lookup(item, type) : null;
        // With no next link result is null, so the wrapper runs only when decorateNull is true and
        // then receives null as its second argument.
        if (result != null || decorateNull)
        {
          if (type == typeof (T1) && item is T0)
          {
            return decorator((T0) item, (T1) result);
          }
        }

        return result;
      }

      public void SetNext(ITypeLookup next)
      {
        this.next = next;
      }
    }
  }
}
