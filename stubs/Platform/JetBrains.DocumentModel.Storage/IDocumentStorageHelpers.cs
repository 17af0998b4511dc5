// Stand-in for the platform's helpers that read and write the files behind documents (a host service, not rebuilt); the parts only hand it on.
namespace JetBrains.DocumentModel.Storage
{
  public interface IDocumentStorageHelpers
  {
  }
}
