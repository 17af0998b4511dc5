using JetBrains.Annotations;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild
{
    internal interface IMsBuildProjectUpdater
    {
        // Allow different MsBuild project types to be handled by different implementations of this iface
        bool IsApplicable([NotNull] MsBuildProject msBuildProject, [NotNull] BuildManager buildManager);
        /// <summary>
        /// Called only after IsApplicable returned true for the same project and build manager;
        /// returns the updated or newly created project.
        /// </summary>
        IProject UpdateOrCreateProject([NotNull] MsBuildProject msBuildProject, [NotNull] IProject parentProject, [NotNull] ISolution solution, [NotNull] BuildManager buildManager);
    }
}
