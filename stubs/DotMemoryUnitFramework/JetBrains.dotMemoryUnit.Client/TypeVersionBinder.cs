// Stand-in for the memory unit-testing framework's binding of serialized types to the framework's assemblies that are
// loaded, whatever version of them the other side was built with.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace JetBrains.dotMemoryUnit.Client
{
  public sealed class TypeVersionBinder : SerializationBinder
  {
    private static readonly Dictionary<string, Assembly> ourAssemblies = new Dictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);

    /// <summary>Types of the assembly's name are read into this assembly.</summary>
    public static void RegisterAssmebly(Assembly assembly)
    {
      lock (ourAssemblies)
        ourAssemblies[assembly.GetName().Name] = assembly;
    }

    /// <summary>Answers a request for any version of a registered assembly with the registered one.</summary>
    public static Assembly ResolveAssemblyEventHandler(object sender, ResolveEventArgs args) => Find(new AssemblyName(args.Name).Name);

    public override Type BindToType(string assemblyName, string typeName) =>
      Find(new AssemblyName(assemblyName).Name)?.GetType(typeName) ?? Type.GetType(typeName + ", " + assemblyName);

    private static Assembly Find(string name)
    {
      lock (ourAssemblies)
        return ourAssemblies.TryGetValue(name, out var assembly) ? assembly : null;
    }
  }
}
