using System;
using System.Collections.Generic;
using System.Xml.Linq;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// Parse context that is nested in a parent context.
  /// </summary>
  public class ChildParseContext : IParseContext
  {
    // read only props describing the current state
    private readonly IParseContext _parentContext;
    private readonly object _currentObject;
    private readonly IListEnumerable<object> _objectStack;
    
    private Dictionary<object, object> _sharedDeserializationState;

    private TypeObjectMap _serviceProvider;
    
    /// <summary>
    /// Instantiates a new instance of <see cref="ChildParseContext"/>.
    /// </summary>
    public ChildParseContext([NotNull] IParseContext parentContext, object currentObject)
    {
      _parentContext = parentContext;
      _currentObject = currentObject;
      var list = new List<object>(parentContext.ObjectStack);
      list.Insert(0,currentObject);
      _objectStack = new WrappedListEnumerable<object>(list);
    }

    /// <summary>
    /// Instantiates a new instance of <see cref="ChildParseContext"/>.
    /// </summary>
    public ChildParseContext([NotNull] IParseContext parentContext)
    {
      _parentContext = parentContext;
      _currentObject = parentContext.CurrentObject;
      _objectStack = parentContext.ObjectStack;
    }

    /// <summary>
    /// The parent context of this parse context.
    /// </summary>
    [NotNull]
    public IParseContext ParentContext
    {
      get
      {
        return _parentContext;
      }
    }

    /// <summary>
    /// Get a service object of a certain service type.
    /// </summary>
    public virtual object Lookup(Type type)
    {
      if(_serviceProvider != null)
      {
        var result = _serviceProvider.Lookup(type);
        if(result != null){return result;}
      }
      if(type == typeof(ChildParseContext))
      {
        return this;
      }
      return _parentContext.Lookup(type);
    }

    /// <summary>
    /// Register a local service for the given type.
    /// </summary>
    public virtual void AddService<T>(T value)
    {
      if(_serviceProvider == null)
      {
        _serviceProvider = new TypeObjectMap();
      }
      _serviceProvider.Put(typeof(T), value);
    }

    /// <summary>
    /// Remove a locally registered service.
    /// </summary>
    public virtual void RemoveLocal<T>()
    {
      if(_serviceProvider != null)
      {
        _serviceProvider.Remove(typeof(T));
      }
    }

    /// <summary>
    /// Access the stack of objects which have been parsed and are ancestors of the current object in the xml tree.
    /// </summary>
    [NotNull]
    public IListEnumerable<object> ObjectStack
    {
      get
      {
        return _objectStack;
      }
    }

    /// <summary>
    /// Access the current object being parsed.
    /// </summary>
    [CanBeNull]
    public object CurrentObject
    {
      get
      {
        return _currentObject;
      }
    }

    /// <summary>
    /// Access to the events registered to conveniently implement custom parsing easily and without 
    /// clashing.
    /// </summary>
    public ParseEventRegistry ParseEvents
    {
      get
      {
        return _parentContext.ParseEvents;
      }
    }
    
    /// <summary>
    /// Access the current graph being parsed.
    /// </summary>
    public IGraph Graph
    {
      get
      {
        return _parentContext.Graph;
      }
    }

    /// <summary>
    /// Get a value stored with this context with <code>SetPropertyValue</code>.
    /// </summary>
    public virtual T GetContextValue<T>(PropertyKey<T> key)
    {
      if(_sharedDeserializationState != null)
      {
        object result;
        if(_sharedDeserializationState.TryGetValue(key, out result))
        {
          if (result is T)
          {
            return (T)result;
          }
        }
      }
      return _parentContext.GetContextValue(key);
    }

    /// <summary>
    /// Store a value with this context.
    /// </summary>
    public virtual void SetPropertyValue<T>(PropertyKey<T> key, T value)
    {
      if (_sharedDeserializationState == null)
      {
        _sharedDeserializationState = new Dictionary<object, object>();
      }
      _sharedDeserializationState[key] = value;
    }

    /// <summary>
    /// Removes a stored value.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="key"></param>
    public virtual void RemovePropertyValue<T>(PropertyKey<T> key)
    {
      if (_sharedDeserializationState != null)
      {
        _sharedDeserializationState.Remove(key);
      }
    }

    /// <summary>
    /// Deserializes the given node using the parent context.
    /// </summary>
    public virtual T Deserialize<T>(IParseContext context, XObject targetNode)
    {
      return _parentContext.Deserialize<T>(context, targetNode);
    }
  }

  /// <summary>
  /// Extension class for parse contexts
  /// </summary>
  public static class ParseContextExtensions
  {
    /// <summary>
    /// Deserializes the given node with the given context.
    /// </summary>
    [NotNull]
    public static T Deserialize<T>([NotNull] this IParseContext context, [NotNull] XObject targetNode)
    {
      return context.Deserialize<T>(context, targetNode);
    }

    /// <summary>
    /// Access the current object being parsed.
    /// </summary>
    [NotNull]
    public static T GetCurrentObject<T>([NotNull] this IParseContext context)
    {
      return (T)context.CurrentObject;
    }
  }
}
