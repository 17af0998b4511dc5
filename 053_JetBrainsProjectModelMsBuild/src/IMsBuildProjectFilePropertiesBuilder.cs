/*
 * Fills a project file's properties from an evaluated MSBuild item, for the project properties a
 * builder accepts; the structure builder sets the build action before calling it.
 */
using JetBrains.ProjectModel.Properties;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild
{
    public interface IMsBuildProjectFilePropertiesBuilder
    {
        bool IsApplicable([JetBrains.Annotations.NotNull] JetBrains.ProjectModel.Properties.IProjectProperties projectProperties);
        bool BuildProjectFileProperties([JetBrains.Annotations.NotNull] JetBrains.ProjectModel.Properties.IProjectFileProperties projectFileProperties, [JetBrains.Annotations.NotNull] ProjectItemInstance itemInstance);
    }
}
