// Stand-in for the platform's context of resolving references that takes every module's references.

namespace JetBrains.Metadata.Reader.API
{
  public sealed class UniversalModuleReferenceContext : IModuleReferenceResolveContext
  {
    public static readonly UniversalModuleReferenceContext Instance = new UniversalModuleReferenceContext();
  }
}
