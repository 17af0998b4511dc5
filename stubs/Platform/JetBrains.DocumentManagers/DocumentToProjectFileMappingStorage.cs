// Stand-in for the platform's map between documents and the project files they edit (a host service, not rebuilt); the parts only hand it on.
namespace JetBrains.DocumentManagers
{
  public class DocumentToProjectFileMappingStorage
  {
  }
}
