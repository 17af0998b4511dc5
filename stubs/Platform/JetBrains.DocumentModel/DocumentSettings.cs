// Stand-in for the platform's settings of documents (a host service, not rebuilt); the parts only hand it on.
namespace JetBrains.DocumentModel
{
  public class DocumentSettings
  {
  }
}
