// Stand-in for the IDE integration's finder of Roslyn options that are not registered: a public or internal static
// field or property of a type of a loaded assembly, found by their names.
using System;
using System.Linq;
using System.Reflection;
using JetBrains.Util;
using Microsoft.CodeAnalysis.Options;

namespace JetBrains.Platform.VisualStudio.SinceVs14RoslynAware.Hacks
{
  public class VsRoslynOptionsFinderViaReflection
  {
    private readonly Type myType;

    public VsRoslynOptionsFinderViaReflection(string assemblyName, string typeName, ILogger logger)
    {
      var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName);
      myType = assembly?.GetType(typeName);
      if (myType == null)
        logger.Warn("{0} is not found in {1}", typeName, assemblyName);
    }

    /// <summary>The option of the name, or null where the type or the member is missing or holds no option.</summary>
    public IOption TryGetOption(string name)
    {
      const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
      var field = myType?.GetField(name, flags);
      if (field != null)
        return field.GetValue(null) as IOption;
      return myType?.GetProperty(name, flags)?.GetValue(null) as IOption;
    }
  }
}
