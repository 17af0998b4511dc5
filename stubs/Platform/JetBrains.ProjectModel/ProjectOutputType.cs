// Stand-in for the platform's kinds of project output.
namespace JetBrains.ProjectModel
{
  public enum ProjectOutputType
  {
    OTHER,
    CONSOLE_EXE,
    WIN_EXE,
    LIBRARY,
    WINMDOBJ
  }
}
