// Stand-in for the platform's component container: it creates the components of a catalog through their constructors,
// taking each parameter from the container (the lifetime, or a synchronized one over it, a logger for the component, an
// object put in (taken before the components of its types; a component that it is an instance of is not created), or another
// component that is of the parameter's type, created first), and calls the catalog's main methods the same way. A
// component created on demand is created only when a parameter takes it. A container may instead take the parts of a
// catalog set that bear an attribute, and be chained to a parent container that gives what it doesn't hold; a parameter
// of IEnumerable<T> (or IImmutableEnumerable<T>, IReadyImmutableList<T>) takes all that fit T, here and above; an optional one
// (IOptional<T>, Optional<T>) the first, or none. A component that hides another is created in its place.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using JetBrains.Application.Catalogs;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Application.Components
{
  public sealed class ComponentContainer : IComponentContainer
  {
    private readonly Lifetime myLifetime;
    private readonly ComponentCatalog myCatalog;
    private readonly List<Type> myTypes = new List<Type>();
    private ComponentContainer myParent;
    private ShellPartCatalogSet myCatalogSet;
    private readonly List<object> myObjects = new List<object>();
    private readonly Dictionary<Type, object> myComponents = new Dictionary<Type, object>();
    private readonly HashSet<Type> myCreating = new HashSet<Type>();

    public ComponentContainer(Lifetime lifetime, ComponentCatalog catalog)
    {
      myLifetime = lifetime;
      myCatalog = catalog;
      myTypes.AddRange(catalog.ComponentTypes);
      DropHidden();
    }

    /// <summary>A container that holds the parts of the catalog sets registered; the name is for reading only.</summary>
    public ComponentContainer(Lifetime lifetime, string name)
    {
      myLifetime = lifetime;
    }

    /// <summary>As the container of that name; it creates its components as the one without a strategy or a policy does.</summary>
    public ComponentContainer(Lifetime lifetime, string name, IInitializationStrategy initializationStrategy, IComponentAccessPolicy accessPolicy)
      : this(lifetime, name)
    {
    }

    /// <summary>Takes the parts that bear the attribute as components.</summary>
    public ComponentContainer RegisterCatalog<TAttribute>(ShellPartCatalogSet catalogSet) where TAttribute : Attribute
    {
      myTypes.AddRange(catalogSet.GetPartTypes(typeof(TAttribute)));
      DropHidden();
      return this;
    }

    /// <summary>A component that hides another (IHideImplementation) takes its place: the hidden one is not created.</summary>
    private void DropHidden()
    {
      var hidden = myTypes.SelectMany(type => type.GetInterfaces())
        .Where(contract => contract.IsGenericType && contract.GetGenericTypeDefinition() == typeof(IHideImplementation<>))
        .Select(contract => contract.GetGenericArguments()[0]).ToList();
      myTypes.RemoveAll(hidden.Contains);
    }

    /// <summary>What this container doesn't hold, the parent gives.</summary>
    public ComponentContainer ChainTo(IComponentContainer parent)
    {
      myParent = (ComponentContainer) parent;
      return this;
    }

    /// <summary>Creates every component but a solution's that is made on demand; a static method of a part that is marked
    /// as a solution's component is a component too, called once with its parameters from the container.</summary>
    public ComponentContainer Compose()
    {
      foreach (var type in myTypes.Where(t => !IsSolutionComponentOnDemand(t) && !IsPutIn(t)).ToList())
        GetComponent(type);
      foreach (var method in myTypes.SelectMany(ComponentMethods).ToList())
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
      return this;
    }

    /// <summary>The type's static methods that are solution's components; none when they name types that this runtime lacks
    /// (WPF's, under Mono).</summary>
    private static IEnumerable<MethodInfo> ComponentMethods(Type type)
    {
      try
      {
        return type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly)
          .Where(m => m.IsDefined(typeof(JetBrains.ProjectModel.SolutionComponentAttribute), false)).ToList();
      }
      catch (TypeLoadException)
      {
        return new MethodInfo[0];
      }
      catch (System.IO.FileNotFoundException)
      {
        return new MethodInfo[0];
      }
    }

    /// <summary>The objects put in and the components that are of the type (created now when they are not yet), here and
    /// in the parents.</summary>
    public IEnumerable<T> GetComponents<T>() =>
      myObjects.OfType<T>().Concat(myComponents.Values.OfType<T>()).Concat(ToCreate<T>()).Concat(myParent?.GetComponents<T>() ?? new T[0]).ToList();

    /// <summary>This container's components of the type that are not created yet, created now (while one of them is being
    /// created, it is not among them).</summary>
    private IEnumerable<T> ToCreate<T>() =>
      myTypes.Where(type => typeof(T).IsAssignableFrom(type) && !myComponents.ContainsKey(type) && !myCreating.Contains(type) && !IsPutIn(type))
        .ToList().Select(GetComponent).OfType<T>();

    /// <summary>Whether an object put in is of the component's type: it stands in the component's place.</summary>
    private bool IsPutIn(Type component) => myObjects.Any(component.IsInstanceOfType);

    /// <summary>Puts a ready-made object in, to be taken by the parameters of its types.</summary>
    public ComponentContainer Register(object instance)
    {
      myObjects.Add(instance);
      return this;
    }

    void IComponentContainer.Register(object instance) => Register(instance);

    /// <summary>Creates every component of the catalog but those created on demand (a solution's too).</summary>
    public void ComposeAll()
    {
      foreach (var type in myTypes.Where(t => t.GetCustomAttribute<ShellComponentAttribute>()?.Instantiation == null &&
                                              !IsSolutionComponentOnDemand(t) && !IsPutIn(t)))
        GetComponent(type);
    }

    private static bool IsSolutionComponentOnDemand(Type type) =>
      IsOnDemand(type.GetCustomAttribute<JetBrains.ProjectModel.SolutionComponentAttribute>()?.Instantiation);

    private static bool IsOnDemand(JetBrains.Application.Parts.Instantiation? instantiation) =>
      instantiation?.ToString().StartsWith("Demand") == true;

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
      if (type == typeof(JetBrains.Util.Threading.SynchronizedLifetime))
        return new JetBrains.Util.Threading.SynchronizedLifetime(myLifetime);
      if (type == typeof(ILogger))
        return Logger.GetLogger(requester);
      if (type == typeof(IComponentContainer))
        return this;
      if (type == typeof(ShellPartCatalogSet) && myCatalog != null)
        return myCatalogSet ?? (myCatalogSet = new ShellPartCatalogSet(myCatalog));

      if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(global::JetBrains.Application.Components.Optional<>))
        return Activator.CreateInstance(type, new[] {AllOf(type.GetGenericArguments()[0]).FirstOrDefault()});
      if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IOptional<>))
      {
        var optionalType = typeof(Optional<>).MakeGenericType(type.GetGenericArguments());
        return Activator.CreateInstance(optionalType, new[] {AllOf(type.GetGenericArguments()[0]).FirstOrDefault()});
      }
      if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(IImmutableEnumerable<>) || type.GetGenericTypeDefinition() == typeof(IReadyImmutableList<>)))
      {
        var itemType = type.GetGenericArguments()[0];
        var items = (System.Collections.IList) Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
        foreach (var item in AllOf(itemType))
          items.Add(item);
        var collection = type.GetGenericTypeDefinition() == typeof(IImmutableEnumerable<>) ? typeof(ImmutableEnumerable<>) : typeof(ReadyImmutableList<>);
        return Activator.CreateInstance(collection.MakeGenericType(itemType), items);
      }
      if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ILazy<>))
        return typeof(ComponentContainer).GetMethod(nameof(LaterComponent), BindingFlags.NonPublic | BindingFlags.Instance)
          .MakeGenericMethod(type.GetGenericArguments()).Invoke(this, new object[] {parameter, requester});
      if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Lazy<>))
        return typeof(ComponentContainer).GetMethod(nameof(Later), BindingFlags.NonPublic | BindingFlags.Instance)
          .MakeGenericMethod(type.GetGenericArguments()).Invoke(this, new object[] {parameter, requester});
      var objects = myObjects.Where(type.IsInstanceOfType).ToList();
      var components = myTypes.Where(type.IsAssignableFrom).ToList();
      if (objects.Count + components.Count == 0 && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
      {
        var all = AllOf(type.GetGenericArguments()[0]);
        var array = Array.CreateInstance(type.GetGenericArguments()[0], all.Count);
        ((System.Collections.IList) all).CopyTo(array, 0);
        return array;
      }
      // An object put in is taken before the components of its types (the host's shell locks before the threading
      // component, say).
      if (objects.Count == 1)
        return objects[0];
      if (objects.Count + components.Count > 1)
        throw new InvalidOperationException($"More than one component fits {type.Name} of {requester.Name}");
      if (components.Count == 1)
        return GetComponent(components[0]);
      if (myParent != null)
        return myParent.ResolveParameter(parameter, requester);
      if (parameter.IsDefined(typeof(OptionalAttribute), false) || parameter.HasDefaultValue)
        return parameter.HasDefaultValue ? parameter.DefaultValue : null;
      throw new InvalidOperationException($"No component fits {type.Name} of {requester.Name}");
    }

    /// <summary>The objects and components of the type here, then those of the parent.</summary>
    private List<object> AllOf(Type type)
    {
      var all = myObjects.Where(type.IsInstanceOfType).Concat(myTypes.Where(t => type.IsAssignableFrom(t) && !IsPutIn(t)).Select(GetComponent)).ToList();
      if (myParent != null)
        all.AddRange(myParent.AllOf(type));
      return all;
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

    public JetBrains.Application.Threading.IThreading Threading => GetComponents<JetBrains.Application.Threading.IThreading>().FirstOrDefault();

    /// <summary>Makes an object of the type, not kept as a component, with its constructor's parameters taken from the
    /// container.</summary>
    public object Create(Type type)
    {
      var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
      try
      {
        return constructor.Invoke(constructor.GetParameters().Select(p => ResolveParameter(p, type)).ToArray());
      }
      catch (TargetInvocationException exception)
      {
        throw exception.InnerException;
      }
    }

    /// <summary>A dependency on a component taken when first asked for.</summary>
    private ILazy<T> LaterComponent<T>(ParameterInfo parameter, Type requester) => new LazyComponent<T>(() => Later<T>(parameter, requester).Value);

    /// <summary>A dependency taken when first asked for.</summary>
    private Lazy<T> Later<T>(ParameterInfo parameter, Type requester) =>
      new Lazy<T>(() => (T) ResolveParameter(new LaterParameter(parameter, typeof(T)), requester));

    /// <summary>The parameter of a lazy dependency as the type that it is lazy of.</summary>
    private sealed class LaterParameter : ParameterInfo
    {
      private readonly ParameterInfo myParameter;
      private readonly Type myType;

      public LaterParameter(ParameterInfo parameter, Type type)
      {
        myParameter = parameter;
        myType = type;
      }

      public override Type ParameterType => myType;

      public override bool IsDefined(Type attributeType, bool inherit) => myParameter.IsDefined(attributeType, inherit);

      public override bool HasDefaultValue => false;
    }

    /// <summary>An optional dependency: the component found, or null.</summary>
    private sealed class Optional<T> : IOptional<T> where T : class
    {
      public Optional(T component) => CanBeNull = component;

      public T CanBeNull { get; }
    }
  }
}
