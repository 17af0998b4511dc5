// Stand-in for the product's language service that walks the references of a language's files for searches.
namespace JetBrains.MelbeTra.Psi.Search
{
  public interface ISearchReferenceVisitor
  {
  }
}
