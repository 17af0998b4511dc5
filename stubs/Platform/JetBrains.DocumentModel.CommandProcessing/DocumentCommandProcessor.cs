// Stand-in for the platform's processor of the commands that edit documents (a host service, not rebuilt); the parts only hand it on.
namespace JetBrains.DocumentModel.CommandProcessing
{
  public class DocumentCommandProcessor
  {
  }
}
