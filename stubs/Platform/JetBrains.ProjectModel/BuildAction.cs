// Stand-in for the platform's build actions of project files: the MSBuild item types that make files of a project.
namespace JetBrains.ProjectModel
{
  public enum BuildAction
  {
    NONE,
    COMPILE,
    CONTENT,
    EMBEDDED_RESOURCE,
    PAGE,
    RESOURCE,
    APPLICATION_DEFINITION,
    CL_COMPILE,
    CL_INCLUDE
  }
}
