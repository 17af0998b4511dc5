// Stand-in for the platform's registry of the services of each kind of project file (its highlighting, its language).
namespace JetBrains.ProjectModel.FileTypes
{
  public interface IProjectFileTypeServices
  {
    /// <summary>The kind's service of the type; null for none.</summary>
    T TryGetService<T>(ProjectFileType fileType) where T : class;
  }
}
