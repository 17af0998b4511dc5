using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Update;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild
{
    public interface IMsBuildProjectReferencesBuilder
    {
        // MsBuild projects may handle building references in different ways.
        // Some implementations of MsBuild project systems may also store their references in different places. This interface allows them to override the interpretation of references.
        bool IsApplicable(IProjectProperties projectProperties);
        /// <summary>
        /// Builds the reference descriptor for a project this builder accepted through
        /// IsApplicable, using the evaluated instance and the shared build manager.
        /// </summary>
        IProjectReferencesDescriptor BuildProjectReferences(ProjectInstance projectInstance, IProjectProperties projectProperties, IMsBuildProject msBuildProject, BuildManager buildManager);
    }
}
