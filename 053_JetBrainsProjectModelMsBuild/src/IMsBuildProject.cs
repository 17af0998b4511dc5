using System;
using JetBrains.Util;

namespace JetBrains.ProjectModel.MsBuild
{
    /// <summary>
    /// Read-only view of one project entry of a solution.
    /// </summary>
    public interface IMsBuildProject
    {
        /// <summary>
        /// Returns project name.
        /// </summary>
        string ProjectName { get; }

        /// <summary>
        /// Returns project guid.
        /// </summary>
        Guid ProjectGuid { get; }

        Guid ProjectTypeGuid { get; }

        FileSystemPath ProjectLocation { get; }

        bool IsProjectLoaded { get; }

        IMsBuildSolution MsBuildSolution { get; }
    }
}
