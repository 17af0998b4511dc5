/*
 * Accepts JavaScript Metro-style project properties in the MSBuild properties-building step but
 * changes nothing: BuildProjectProperties is empty, so nothing is read from the project instance.
 */
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.MsBuild.Internal;
using JetBrains.ProjectModel.Properties.JavaScriptMetroStyle;

namespace JetBrains.ProjectModel.MsBuild.Extensions
{
  [ProjectModelExtension]
  public class JavaScriptMetroStyleProjectPropertiesBuilder : IMsBuildProjectPropertiesBuilder
  {
    #region IMsBuildProjectPropertiesBuilder

    /// <summary>
    /// Matches by runtime type, so subclasses of JavaScriptMetroStyleProjectProperties are accepted
    /// too.
    /// </summary>
    public bool IsApplicable(IProjectProperties projectProperties)
    {
      return projectProperties is JavaScriptMetroStyleProjectProperties;
    }

    public void BuildProjectProperties(Microsoft.Build.Execution.ProjectInstance projectInstance, IProjectProperties projectProperties)
    {
    }

    #endregion
  }
}
