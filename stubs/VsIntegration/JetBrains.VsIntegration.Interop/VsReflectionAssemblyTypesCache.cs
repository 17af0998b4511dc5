// Stand-in for the IDE integration's cache of types of Visual Studio's assemblies, found by name at run time among the
// assemblies loaded, so that neither assembly has to be referenced.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application;

namespace JetBrains.VsIntegration.Interop
{
  [ShellComponent]
  public class VsReflectionAssemblyTypesCache
  {
    private readonly Dictionary<(string, string), Type> myTypes = new Dictionary<(string, string), Type>();

    /// <summary>The type of that full name in the loaded assembly of that simple name; null when none is loaded or it
    /// holds no such type (not cached, as the assembly may load later).</summary>
    public Type TryGetType(string assemblyName, string typeFullName)
    {
      lock (myTypes)
      {
        if (myTypes.TryGetValue((assemblyName, typeFullName), out var type))
          return type;
        type = AppDomain.CurrentDomain.GetAssemblies().Where(assembly => assembly.GetName().Name == assemblyName)
          .Select(assembly => assembly.GetType(typeFullName, false)).FirstOrDefault(found => found != null);
        if (type != null)
          myTypes[(assemblyName, typeFullName)] = type;
        return type;
      }
    }
  }
}
