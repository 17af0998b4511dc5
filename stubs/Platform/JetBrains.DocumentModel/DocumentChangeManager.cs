// Stand-in for the platform's manager of the documents' changes (a host service, not rebuilt), a shell component; the parts only
// hand it on.
namespace JetBrains.DocumentModel
{
  [JetBrains.Application.ShellComponent]
  public class DocumentChangeManager
  {
  }
}
