using Microsoft.Build.Execution;
using JetBrains.ProjectModel.Properties;

namespace JetBrains.ProjectModel.MsBuild.Extensions
{
  [ProjectModelExtension]
  public class MsBuildProjectFilePropertiesBuilderBase : IMsBuildProjectFilePropertiesBuilder
  {
    /// <summary>
    /// Matches every project properties type, so derived builders narrow it by overriding.
    /// </summary>
    public virtual bool IsApplicable(IProjectProperties projectProperties)
    {
      return true;
    }

    /// <summary>
    /// Called by the builder after the file is created and all common
    /// properties are initialized. Extend to add custom properties.
    /// </summary>
    /// <param name="projectFileProperties">
    /// An <see cref="IProjectFileProperties"/> instance, representing
    /// the created file.
    /// </param>
    /// <param name="itemInstance">
    /// The MSBuild item, corresponding to the file.
    /// </param>
    /// <returns>
    /// True if the reader should continue building file properties,
    /// otherwise false.
    /// </returns>
    public virtual bool BuildProjectFileProperties(
      IProjectFileProperties projectFileProperties, ProjectItemInstance itemInstance)
    {
      return true;
    }
  }
}
