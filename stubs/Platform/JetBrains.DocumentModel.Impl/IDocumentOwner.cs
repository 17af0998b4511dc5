// Stand-in for the platform's owner of a document (a file, an in-memory text).
namespace JetBrains.DocumentModel.Impl
{
  public interface IDocumentOwner
  {
  }
}
