// Stand-in for the platform's component catalog: it finds the product's assemblies, works out which zones are active
// (the environment zone, the zones it requires or extends, and those that enabled zone activators turn on; an activator
// that takes parameters gets each one made the same way, a logger its own), and lists
// the components ([ShellComponent]) and main methods ([PublicStaticIntMain]) whose namespace's zone marker requires
// active zones only, and that need active zones only when they name zones of their own ([ZoneMarker(zones)]).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Environment;
using JetBrains.Util;

namespace JetBrains.Application.Components
{
  public sealed class ComponentCatalog
  {
    private readonly Dictionary<string, Type[]> myZoneRequirements = new Dictionary<string, Type[]>();
    private readonly HashSet<Type> myActiveZones = new HashSet<Type>();

    private ComponentCatalog(IList<Type> types, Type environmentZone)
    {
      foreach (var marker in types.Where(t => t.GetCustomAttributes<ZoneMarkerAttribute>(false).Any(m => m.Zones.Length == 0) && t.Namespace != null))
        myZoneRequirements[marker.Namespace] = marker.GetInterfaces()
          .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IRequire<>))
          .Select(i => i.GetGenericArguments()[0]).ToArray();

      Activate(environmentZone);
      var activators = types.Where(t => t.IsDefined(typeof(ZoneActivatorAttribute), false) && !t.IsAbstract).ToList();
      // An activator counts once its own zones are active, and what it turns on may let further activators count.
      for (var found = true; found;)
      {
        found = false;
        foreach (var activator in activators.Where(IsInActiveZones).ToList())
        {
          activators.Remove(activator);
          found = true;
          var instance = CreateActivator(activator);
          foreach (var contract in activator.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IActivate<>)))
            if ((bool) contract.GetMethod(nameof(IActivate<object>.ActivatorEnabled)).Invoke(instance, null))
              Activate(contract.GetGenericArguments()[0]);
        }
      }

      var included = types.Where(IsInActiveZones).ToList();
      PartTypes = included;
      ComponentTypes = included.Where(t => t.IsDefined(typeof(ShellComponentAttribute), false) && !t.IsAbstract && Loads(t)).ToList();
      MainMethods = included.SelectMany(StaticMethods).Where(IsMainMethod).ToList();
    }

    /// <summary>An activator made with its constructor of the most parameters, each of them made the same way (a logger
    /// is the activator's).</summary>
    private static object CreateActivator(Type activator)
    {
      var constructor = activator.GetConstructors()
        .OrderByDescending(c => c.GetParameters().Length).First();
      return constructor.Invoke(constructor.GetParameters().Select(p => p.ParameterType == typeof(ILogger)
        ? JetBrains.Util.Logging.Logger.GetLogger(activator) : CreateActivator(p.ParameterType)).ToArray());
    }

    /// <summary>False for a type that this runtime can't make, since its members name types that the runtime lacks (WPF's,
    /// under Mono).</summary>
    private static bool Loads(Type type)
    {
      try
      {
        // Readying the type to run makes the runtime lay it out, which fails for such a type.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        return true;
      }
      catch (TypeLoadException)
      {
        return false;
      }
    }

    /// <summary>The type's own static methods; none when they name types that this runtime lacks (WPF's, under Mono).</summary>
    private static MethodInfo[] StaticMethods(Type type)
    {
      try
      {
        return type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly);
      }
      catch (TypeLoadException)
      {
        return new MethodInfo[0];
      }
    }

    /// <summary>False also for a method whose signature names an assembly, or a type of one, that this runtime lacks
    /// (WPF's, under Mono).</summary>
    private static bool IsMainMethod(MethodInfo method)
    {
      try
      {
        return method.IsDefined(typeof(PublicStaticIntMainAttribute), false);
      }
      catch (System.IO.FileNotFoundException)
      {
        return false;
      }
      catch (TypeLoadException)
      {
        return false;
      }
    }

    public IList<Type> ComponentTypes { get; }

    /// <summary>All types of the product's assemblies in the active zones.</summary>
    public IList<Type> PartTypes { get; }

    public IList<MethodInfo> MainMethods { get; }

    public ICollection<Type> ActiveZones => myActiveZones;

    /// <summary>The catalog of the product whose assemblies lie in the folder, plus the extra assembly when given.</summary>
    public static ComponentCatalog Create(FileSystemPath folder, Assembly extraAssembly, Type environmentZone)
    {
      var assemblies = ProductAssemblies(folder).ToList();
      if (extraAssembly != null && !assemblies.Contains(extraAssembly))
        assemblies.Add(extraAssembly);
      // The platform's own components come first, so that its services (such as the console log) stand before the
      // product's components start their work.
      assemblies = assemblies.OrderBy(assembly => assembly != typeof(ComponentCatalog).Assembly).ToList();
      var types = assemblies.SelectMany(LoadableTypes).ToList();
      return new ComponentCatalog(types, environmentZone);
    }

    /// <summary>The assemblies in the folder that are built on the platform: this one and those that refer to it. The
    /// others are only inspected, not loaded.</summary>
    private static IEnumerable<Assembly> ProductAssemblies(FileSystemPath folder)
    {
      var platform = typeof(ComponentCatalog).Assembly;
      var platformName = platform.GetName().Name;
      var loaded = AppDomain.CurrentDomain.GetAssemblies();
      foreach (var file in Directory.GetFiles(folder.FullPath, "*.dll").Concat(Directory.GetFiles(folder.FullPath, "*.exe")).OrderBy(f => f, StringComparer.Ordinal))
      {
        Assembly assembly;
        try
        {
          var name = AssemblyName.GetAssemblyName(file);
          assembly = loaded.FirstOrDefault(a => a.FullName == name.FullName);
          if (assembly == null)
          {
            if (!Assembly.ReflectionOnlyLoadFrom(file).GetReferencedAssemblies().Any(r => r.Name == platformName))
              continue;
            assembly = Assembly.LoadFrom(file);
          }
        }
        catch (Exception)
        {
          continue; // no managed assembly, or one that can't be loaded here
        }
        if (assembly == platform || assembly.GetReferencedAssemblies().Any(r => r.Name == platformName))
          yield return assembly;
      }
    }

    private static IEnumerable<Type> LoadableTypes(Assembly assembly)
    {
      try
      {
        return assembly.GetTypes();
      }
      catch (ReflectionTypeLoadException exception)
      {
        return exception.Types.Where(t => t != null);
      }
    }

    private void Activate(Type zone)
    {
      if (!myActiveZones.Add(zone))
        return;
      foreach (var contract in zone.GetInterfaces())
      {
        if (contract.IsGenericType && contract.GetGenericTypeDefinition() == typeof(IRequire<>))
          Activate(contract.GetGenericArguments()[0]);
        else if (typeof(IZone).IsAssignableFrom(contract))
          Activate(contract);
      }
    }

    /// <summary>True when the type's own zones, if it names any, are active, and the nearest zone marker of its namespace, or of a
    /// namespace above, requires active zones only.</summary>
    private bool IsInActiveZones(Type type)
    {
      if (type.GetCustomAttributes<ZoneMarkerAttribute>(false).Any(own => !own.Zones.All(myActiveZones.Contains)))
        return false;
      for (var ns = type.Namespace; ns != null; ns = ns.Contains('.') ? ns.Substring(0, ns.LastIndexOf('.')) : null)
        if (myZoneRequirements.TryGetValue(ns, out var zones))
          return zones.All(myActiveZones.Contains);
      return true;
    }
  }
}
