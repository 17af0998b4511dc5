// Stand-in for the platform's resolver that a metadata loader asks for the assemblies an assembly refers to.
namespace JetBrains.Metadata.Access
{
  public interface IMetadataAssemblyResolver
  {
  }
}
