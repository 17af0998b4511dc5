// Stand-in for the IDE integration's set of the assemblies that an emitted class names, which its compilation references.
using System.Collections.Generic;
using System.Reflection;

namespace JetBrains.VsIntegration.Shell.Install.VsPackageAssembly.VsPackageClassEmitters
{
  public class CodeDomAssemblyReferences
  {
    public ISet<Assembly> Assemblies { get; } = new HashSet<Assembly>();
  }
}
