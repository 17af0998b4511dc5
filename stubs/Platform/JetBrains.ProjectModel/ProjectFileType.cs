// Stand-in for the platform's kind of a project's file.

namespace JetBrains.ProjectModel
{
  /// <summary>One instance per kind of file (each kind is a subclass with its static Instance property).</summary>
  public abstract class ProjectFileType
  {
  }
}
