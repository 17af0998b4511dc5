// Stand-in for the platform's component container: it creates the components of a catalog through their constructors,
// taking each parameter from the container (the lifetime, a logger for the component, an object put in, or another
// component that is of the parameter's type, created first), and calls the catalog's main methods the same way.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Application.Components
{
  public sealed class ComponentContainer
  {
    private readonly Lifetime myLifetime;
    private readonly ComponentCatalog myCatalog;
    private readonly List<object> myObjects = new List<object>();
    private readonly Dictionary<Type, object> myComponents = new Dictionary<Type, object>();
    private readonly HashSet<Type> myCreating = new HashSet<Type>();

    public ComponentContainer(Lifetime lifetime, ComponentCatalog catalog)
    {
      myLifetime = lifetime;
      myCatalog = catalog;
    }

    /// <summary>Puts a ready-made object in, to be taken by the parameters of its types.</summary>
    public void Register(object instance) => myObjects.Add(instance);

    /// <summary>Creates every component of the catalog.</summary>
    public void ComposeAll()
    {
      foreach (var type in myCatalog.ComponentTypes)
        GetComponent(type);
    }

    /// <summary>Calls each main method of the catalog with its parameters taken from the container.</summary>
    public void RunMains()
    {
      foreach (var method in myCatalog.MainMethods)
      {
        try
        {
          method.Invoke(null, method.GetParameters().Select(p => ResolveParameter(p, method.DeclaringType)).ToArray());
        }
        catch (TargetInvocationException exception)
        {
          throw exception.InnerException;
        }
      }
    }

    private object ResolveParameter(ParameterInfo parameter, Type requester)
    {
      var type = parameter.ParameterType;
      if (type == typeof(Lifetime))
        return myLifetime;
      if (type == typeof(ILogger))
        return Logger.GetLogger(requester);

      var objects = myObjects.Where(type.IsInstanceOfType).ToList();
      var components = myCatalog.ComponentTypes.Where(type.IsAssignableFrom).ToList();
      if (objects.Count + components.Count > 1)
        throw new InvalidOperationException($"More than one component fits {type.Name} of {requester.Name}");
      if (objects.Count == 1)
        return objects[0];
      if (components.Count == 1)
        return GetComponent(components[0]);
      if (parameter.IsDefined(typeof(OptionalAttribute), false) || parameter.HasDefaultValue)
        return parameter.HasDefaultValue ? parameter.DefaultValue : null;
      throw new InvalidOperationException($"No component fits {type.Name} of {requester.Name}");
    }

    private object GetComponent(Type type)
    {
      if (myComponents.TryGetValue(type, out var component))
        return component;
      if (!myCreating.Add(type))
        throw new InvalidOperationException($"Components depend on each other around {type.Name}");

      var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
      try
      {
        component = constructor.Invoke(constructor.GetParameters().Select(p => ResolveParameter(p, type)).ToArray());
      }
      catch (TargetInvocationException exception)
      {
        throw exception.InnerException;
      }
      myCreating.Remove(type);
      myComponents[type] = component;
      if (component is IDisposable disposable)
        myLifetime.AddDispose(disposable);
      return component;
    }
  }
}
