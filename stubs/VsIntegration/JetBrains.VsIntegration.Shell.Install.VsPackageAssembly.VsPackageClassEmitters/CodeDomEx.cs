// Stand-in for the IDE integration's helpers of CodeDom: a type named in emitted code, its assembly referenced.
using System.CodeDom;

namespace JetBrains.VsIntegration.Shell.Install.VsPackageAssembly.VsPackageClassEmitters
{
  public static class CodeDomEx
  {
    public static CodeTypeReference MakeTypeReference<T>(CodeDomAssemblyReferences references)
    {
      references.Assemblies.Add(typeof(T).Assembly);
      return new CodeTypeReference(typeof(T), CodeTypeReferenceOptions.GlobalReference);
    }
  }
}
