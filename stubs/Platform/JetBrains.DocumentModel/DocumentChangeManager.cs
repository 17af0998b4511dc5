// Stand-in for the platform's manager of the documents' changes (a host service, not rebuilt); the parts only hand it on.
namespace JetBrains.DocumentModel
{
  public class DocumentChangeManager
  {
  }
}
