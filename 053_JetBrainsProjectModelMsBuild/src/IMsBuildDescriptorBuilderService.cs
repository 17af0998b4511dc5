using JetBrains.Annotations;
using JetBrains.ProjectModel.Update;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild
{
    /// <summary>
    /// Builds project descriptors from evaluated MSBuild projects; it can be replaced in tests.
    /// </summary>
    public interface IMsBuildDescriptorBuilderService
    {
        /// <summary>
        /// Builds project descriptor.
        /// </summary>
        /// <param name="msBuildProject">MsBuild project.</param>
        /// <param name="projectInstance">Project instance.</param>
        /// <param name="buildManager"> Used to build project to get project items. </param>
        /// <returns> Newly created project descriptor.</returns>
        /// <remarks>
        /// Used to substitute project model updates in testing.
        /// </remarks>
        [CanBeNull]
        IProjectDescriptor BuildProjectDescriptor(
            [NotNull] IMsBuildProject msBuildProject, [NotNull] ProjectInstance projectInstance, [NotNull] BuildManager buildManager);

        /// <summary>
        /// Builds the references part; a null projectDescriptor is allowed.
        /// </summary>
        [CanBeNull]
        IProjectReferencesDescriptor BuildProjectReferencesDescriptor
            (
            [NotNull] IMsBuildProject msBuildProject, [NotNull] ProjectInstance projectInstance,
            [NotNull] BuildManager buildManager, [CanBeNull] IProjectDescriptor projectDescriptor);

    }
}
