// Stand-in for the language engine's declared element of a resource item (an engine, not rebuilt): its name and value.
namespace JetBrains.MelbeTra.Psi
{
  public interface IResourceItemDeclaredElement
  {
    string ShortName { get; }

    string Value { get; set; }
  }
}
