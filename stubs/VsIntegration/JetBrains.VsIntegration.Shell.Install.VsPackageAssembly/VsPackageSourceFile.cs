// Stand-in for the IDE integration's source file of the package's entry class that the build compiles: the class, the
// assemblies it names and its namespace.
using System.CodeDom;
using JetBrains.VsIntegration.Shell.Install.VsPackageAssembly.VsPackageClassEmitters;

namespace JetBrains.VsIntegration.Shell.Install.VsPackageAssembly
{
  public class VsPackageSourceFile
  {
    public VsPackageSourceFile(CodeTypeDeclaration type, CodeDomAssemblyReferences references, string @namespace)
    {
      Type = type;
      References = references;
      Namespace = @namespace;
    }

    public CodeTypeDeclaration Type { get; }
    public CodeDomAssemblyReferences References { get; }
    public string Namespace { get; }
  }
}
