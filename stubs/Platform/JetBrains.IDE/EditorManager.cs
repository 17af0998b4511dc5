// Stand-in for the IDE's editor manager of its windows (the IDE's, not rebuilt): replacements name it as the
// implementation they hide.
namespace JetBrains.IDE
{
  public class EditorManager
  {
  }
}
