// Stand-in for the product's context in which references of a module's code are resolved.
namespace JetBrains.Metadata.Reader.API
{
  public interface IModuleReferenceResolveContext
  {
  }
}
