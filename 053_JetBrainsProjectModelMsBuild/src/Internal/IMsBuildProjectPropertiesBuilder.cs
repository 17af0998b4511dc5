/*
 * Contract for builders that copy values from an evaluated MSBuild project instance into project
 * properties, where IsApplicable decides, per set of project properties, whether a builder takes
 * part.
 */
using JetBrains.ProjectModel.Properties;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild.Internal
{
    internal interface IMsBuildProjectPropertiesBuilder
    {
        bool IsApplicable([JetBrains.Annotations.NotNull] JetBrains.ProjectModel.Properties.IProjectProperties projectProperties);
        void BuildProjectProperties([JetBrains.Annotations.NotNull] ProjectInstance projectInstance,
                                    [JetBrains.Annotations.NotNull] JetBrains.ProjectModel.Properties.IProjectProperties projectProperties);
    }
}
