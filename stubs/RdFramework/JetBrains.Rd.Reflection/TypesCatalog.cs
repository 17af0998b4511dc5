// Stand-in for the protocol framework's catalog of the classes that values of run-time classes are read as, by their
// full names: those added, then those of the loaded assemblies.
using System;
using System.Collections.Generic;

namespace JetBrains.Rd.Reflection
{
  public class TypesCatalog
  {
    private readonly Dictionary<string, Type> myTypes = new Dictionary<string, Type>();

    public void AddType(Type type)
    {
      lock (myTypes)
        myTypes[type.FullName] = type;
    }

    /// <summary>The class of the name; throws when neither the catalog nor a loaded assembly has it.</summary>
    internal Type Find(string name)
    {
      lock (myTypes)
        if (myTypes.TryGetValue(name, out var known))
          return known;
      foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        var type = assembly.GetType(name);
        if (type == null)
          continue;
        AddType(type);
        return type;
      }
      throw new InvalidOperationException("No class " + name + " in the types catalog");
    }
  }
}
