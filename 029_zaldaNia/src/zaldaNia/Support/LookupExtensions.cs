using System;
using System.Collections.Generic;

namespace zaldaNia.Support
{
  /// <summary>
  /// Extensions and utility methods for the <see cref="ILookup"/> interface.
  /// </summary>
  public static class LookupExtensions
  {
    /// <summary>
    /// Returns the value of <code>context.Lookup(typeOf(T)) as T</code>, i.e. it performs
    /// a lookup for the given type on the given context object, and subsequently performs
    /// a safe cast to the desired type.
    /// </summary>
    /// <typeparam name="T">The reference type for which lookup is to be performed.</typeparam>
    /// <param name="lookup">The lookup object.</param>
    /// <returns>
    /// The requested <typeparamref name="T"/> instance, or <see langword="null" /> if
    /// the lookup operation fails or returns an instance not derived from reference type <typeparamref name="T"/>.
    /// </returns>
    public static T Lookup<T>(this ILookup lookup) where T : class
    {
      // Yields null both when nothing is found and when the result has a different type.
      return lookup.Lookup(typeof(T)) as T;
    }

    /// <summary>
    /// Returns the value of <code>context.Lookup(typeOf(T)) as T ?? fallback</code>,
    /// i.e. it performs a lookup for the given type on the given context object, and subsequently performs
    /// a safe cast to the desired type or uses the given fallback.
    /// </summary>
    /// <typeparam name="T">The reference type for which lookup is to be performed.</typeparam>
    /// <param name="lookup">The lookup object.</param>
    /// <param name="fallback">The object that should be used if the lookup fails.</param>
    /// <returns>
    /// The requested <typeparamref name="T"/> instance, or <paramref name="fallback"/> if
    /// the lookup operation fails or returns an instance not derived from <typeparamref name="T"/>.
    /// </returns>
    public static T Lookup<T>(this ILookup lookup, T fallback) where T : class
    {
      // The fallback is also used when the found object is not a T.
      T result = lookup.Lookup(typeof(T)) as T;
      return result ?? fallback;
    }

    /// <summary>
    /// Returns the value of <code>lookup.Lookup(context, typeOf(T)) as T</code>, i.e.
    /// it performs a lookup for the given type with context to the given object,
    /// and subsequently performs a safe cast to the desired type.
    /// </summary>
    /// <typeparam name="T">The reference type for which lookup is to be performed.</typeparam>
    /// <param name="context">The context.</param>
    /// <param name="lookup">The contextual lookup object</param>
    /// <returns>
    /// The requested <typeparamref name="T"/> instance, or <see langword="null" /> if
    /// the lookup operation fails or returns an instance not derived from <typeparamref name="T"/>.
    /// </returns>
    public static T Lookup<T>(this object context, IContextLookup lookup) where T : class
    {
      return lookup.Lookup(context, typeof(T)) as T;
    }

    /// <summary>
    /// Returns the value of <code>lookup.Lookup(context, typeOf(T)) as T ?? fallback</code>,
    /// i.e. it performs a lookup for the given type with context to the given object,
    /// and subsequently performs a safe cast to the desired type or uses the given fallback.
    /// </summary>
    /// <typeparam name="T">The reference type for which lookup is to be performed.</typeparam>
    /// <param name="context">The context.</param>
    /// <param name="lookup">The contextual lookup object</param>
    /// <param name="fallback">The object that should be used if the lookup fails.</param>
    /// <returns>
    /// The requested <typeparamref name="T"/> instance, or <paramref name="fallback"/> if
    /// the lookup operation fails or returns an instance not derived from <typeparamref name="T"/>.
    /// </returns>
    public static T Lookup<T>(this object context, IContextLookup lookup, T fallback) where T : class
    {
      T result = lookup.Lookup(context, typeof(T)) as T;
      return result ?? fallback;
    }

    /// <summary>
    /// Creates a <see cref="ILookup"/> that yields the given subject for the given type only.
    /// </summary>
    public static ILookup Single(object subject, Type type)
    {
      return new SubjectLookup(subject, type);
    }

    /// <summary>
    /// Creates a <see cref="ILookup"/> that yields the given subject for the type <typeparamref name="T"/> only.
    /// </summary>
    public static ILookup Single<T>(T subject)
    {
      return new SubjectLookup(subject, typeof(T));
    }

    /// <summary>
    /// Creates a chain link that asks the given callback first and falls back to the rest of the chain.
    /// </summary>
    public static IContextLookupChainLink CreateContextLookupChainLink(ContextLookupCallback callback)
    {
      return new CallbackChainLink(callback);
    }

    /// <summary>
    /// Creates a <see cref="ILookup"/> that asks the additional lookup first and then the basic lookup.
    /// </summary>
    public static ILookup CreateWrapped(ILookup basicLookup, ILookup additionalLookup)
    {
      return new CombiningContext(basicLookup, additionalLookup);
    }

    /// <summary>
    /// Creates a chain link that hides all results for the given type.
    /// </summary>
    public static IContextLookupChainLink CreateHidingLookupChainLink(Type type)
    {
      return new HidingChainLink(type);
    }

    /// <summary>
    /// Creates a chain link that uses the factory to create results of type <typeparamref name="TResult"/>
    /// for contexts of type <typeparamref name="TContext"/>.
    /// </summary>
    public static IContextLookupChainLink CreateFactoryLookupChainLink<TContext, TResult>(Func<TContext, TResult> factory)
    {
      if (factory == null) {
        throw new ArgumentNullException("factory");
      }
      return new FactoryChainLink<TContext, TResult>(factory);
    }

    /// <summary>
    /// Creates a chain link that yields the given instance for the given type.
    /// </summary>
    public static IContextLookupChainLink CreateAddingLookupChainLink(Type type, object instance)
    {
      if (type == null) {
        throw new ArgumentNullException("type");
      }
      // A null instance is accepted and then hides the type like a hiding link, because Lookup
      // returns it without asking the next link.
      if (instance != null && !type.IsInstanceOfType(instance)) {
        throw new ArgumentException("Not of type " + type, "instance");
      }
      return new AddingChainLink(type, instance);
    }

    /// <summary>
    /// Creates a chain link that yields the given instance for every type it is an instance of.
    /// </summary>
    public static IContextLookupChainLink CreateAddingLookupChainLink(object instance)
    {
      return new InstanceChainLink(instance);
    }

    /// <summary>
    /// Creates a chain link that asks the given lookup first and falls back to the rest of the chain.
    /// </summary>
    public static IContextLookupChainLink CreateLookupChainLink(ILookup lookup)
    {
      return new LookupChainLink(lookup);
    }

    /// <summary>
    /// Creates a <see cref="ILookup"/> that yields the given subject for every type it is an instance of.
    /// </summary>
    public static ILookup CreateDynamicLookup(object subject)
    {
      return new LookupThroughSubject(subject);
    }

    /// <summary>
    /// Creates a <see cref="ILookup"/> backed by the given dictionary.
    /// </summary>
    public static ILookup CreateDictionaryLookup(Dictionary<Type, object> backingDictionary)
    {
      return new DictionaryLookup(backingDictionary);
    }

    /// <summary>
    /// A <see cref="ILookup"/> instance that returns always <see langword="null"/>.
    /// </summary>
    public static readonly ILookup Empty = new EmptyLookup();

    /// <summary>
    /// A <see cref="IContextLookup"/> instance that returns always <see langword="null"/>.
    /// </summary>
    public static readonly IContextLookup EmptyContextLookup = new EmptyLookup();

    private class EmptyLookup : ILookup, IContextLookup
    {
      public object Lookup(Type type)
      {
        return null;
      }

      public object Lookup(object item, Type type)
      {
        return null;
      }
    }

    /// <summary>
    /// Chain link that asks a callback and falls back to the base implementation.
    /// </summary>
    private class CallbackChainLink : AbstractContextLookupChainLink
    {
      private readonly ContextLookupCallback callback;

      public CallbackChainLink(ContextLookupCallback callback)
      {
        this.callback = callback;
      }

      public override object Lookup(object item, Type type)
      {
        // A null from the callback is treated as "not handled" and passed to the rest of the
        // chain.
        return callback(item, type) ?? base.Lookup(item, type);
      }
    }

    /// <summary>
    /// Chain link that creates results with a factory for matching contexts.
    /// </summary>
    private class FactoryChainLink<TContext, TResult> : IContextLookupChainLink, IContextLookup
    {
      private readonly Func<TContext, TResult> factory;
      private IContextLookup next;

      internal FactoryChainLink(Func<TContext, TResult> factory)
      {
        this.factory = factory;
      }

      public void SetNext(IContextLookup next)
      {
        this.next = next;
      }

      public object Lookup(object item, Type type)
      {
        // Only an exact type match is served, and the context must be a TContext; anything else
        // goes on to the next link.
        if (type == typeof(TResult) && item is TContext) {
          return factory((TContext)item);
        }
        // Without a next link the chain ends with null.
        return next != null ? next.Lookup(item, type) : null;
      }
    }

    /// <summary>
    /// Chain link that hides a given type.
    /// </summary>
    private class HidingChainLink : IContextLookupChainLink, IContextLookup
    {
      private readonly Type type;
      private IContextLookup next;

      public HidingChainLink(Type type)
      {
        this.type = type;
      }

      public void SetNext(IContextLookup next)
      {
        this.next = next;
      }

      public object Lookup(object item, Type type)
      {
        // Returns null for the hidden type, so later links are never asked for it.
        if (type == this.type) {
          return null;
        }
        return next != null ? next.Lookup(item, type) : null;
      }
    }

    /// <summary>
    /// Implements a lookup for a given type, returning an externally provided instance.
    /// </summary>
    private class AddingChainLink : IContextLookupChainLink, IContextLookup
    {
      private readonly Type type;
      private readonly object specificInstance;
      private IContextLookup nextLookup;

      public AddingChainLink(Type type, object specificInstance)
      {
        this.type = type;
        this.specificInstance = specificInstance;
      }

      public void SetNext(IContextLookup next)
      {
        nextLookup = next;
      }

      public object Lookup(object item, Type type)
      {
        // Matches the exact type only; base types and interfaces of the instance fall through.
        if (type == this.type) {
          return specificInstance;
        }
        return nextLookup != null ? nextLookup.Lookup(item, type) : null;
      }
    }

    /// <summary>
    /// Chain link that returns an instance for every type it is an instance of.
    /// </summary>
    private class InstanceChainLink : IContextLookupChainLink, IContextLookup
    {
      private readonly object instance;
      private IContextLookup next;

      public InstanceChainLink(object instance)
      {
        this.instance = instance;
      }

      public void SetNext(IContextLookup next)
      {
        this.next = next;
      }

      public object Lookup(object item, Type type)
      {
        // Unlike AddingChainLink, this also matches base types and interfaces of the instance; a
        // null instance matches nothing.
        if (type.IsInstanceOfType(instance)) {
          return instance;
        }
        return next != null ? next.Lookup(item, type) : null;
      }
    }

    /// <summary>
    /// Chain link that asks a wrapped <see cref="ILookup"/> first.
    /// </summary>
    private class LookupChainLink : IContextLookupChainLink, IContextLookup
    {
      private readonly ILookup lookup;
      private IContextLookup next;

      public LookupChainLink(ILookup lookup)
      {
        this.lookup = lookup;
      }

      public void SetNext(IContextLookup next)
      {
        this.next = next;
      }

      public object Lookup(object item, Type type)
      {
        // The wrapped lookup is asked without the item, so the result is the same for every
        // context.
        object result = lookup.Lookup(type);
        if (result != null) {
          return result;
        }
        return next != null ? next.Lookup(item, type) : null;
      }
    }

    /// <summary>
    /// Compound lookup context combining two <see cref="ILookup"/> implementations.
    /// </summary>
    private class CombiningContext : ILookup
    {
      /// <summary>
      /// lookup3 holds the basic lookup and lookup2 the additional one; the additional one is asked
      /// first.
      /// </summary>
      private readonly ILookup lookup3;
      private readonly ILookup lookup2;

      public CombiningContext(ILookup context1, ILookup context2)
      {
        lookup3 = context1;
        lookup2 = context2;
      }

      public object Lookup(Type type)
      {
        // Null from the additional lookup means "not found", so the basic one is then asked.
        object value = lookup2.Lookup(type);
        if (value == null) {
          value = lookup3.Lookup(type);
        }
        return value;
      }
    }

    /// <summary>
    /// Basic lookup implementation for a given subject instance that is returned when an exact type match is found.
    /// </summary>
    private class SubjectLookup : ILookup
    {
      private readonly Type type;
      private readonly object subject;

      public SubjectLookup(object c, Type type)
      {
        this.subject = c;
        this.type = type;

        // Checked after the fields are set, but the constructor throws, so no object with a
        // mismatched subject is returned; a null subject always fails this check.
        if (!type.IsInstanceOfType(c))
          throw new ArgumentException("subject must be assignable to type");
      }


      public object Lookup(Type t)
      {
        // Exact match only; asking for a base type of the subject gives null.
        if (t == type) {
          return subject;
        } else {
          return null;
        }
      }
    }

    /// <summary>
    /// Implementation of <see cref="ILookup"/> that returns the bound subject for every type it is an instance of.
    /// </summary>
    private class LookupThroughSubject : ILookup
    {
      private readonly object subject;

      internal LookupThroughSubject(object c)
      {
        subject = c;
      }

      object ILookup.Lookup(Type c)
      {
        return c.IsInstanceOfType(subject) ? subject : null;
      }
    }
  }
}
