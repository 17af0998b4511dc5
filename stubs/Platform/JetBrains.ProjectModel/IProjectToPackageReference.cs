// Stand-in for the platform's reference of a project to a package.

namespace JetBrains.ProjectModel
{
  public interface IProjectToPackageReference
  {
  }
}
