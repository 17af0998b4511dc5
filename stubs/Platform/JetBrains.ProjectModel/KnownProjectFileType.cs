// Stand-in for the platform's kind of a project's file that the IDE knows (a kind of source or text), as opposed to the
// unknown kind.
namespace JetBrains.ProjectModel
{
  public abstract class KnownProjectFileType : ProjectFileType
  {
  }
}
