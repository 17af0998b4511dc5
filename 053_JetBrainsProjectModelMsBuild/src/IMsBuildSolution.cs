/*
 * A solution view exposing its format version and MSBuild project collection, with project lookup
 * by GUID or location.
 */
using System;
using JetBrains.Annotations;
using JetBrains.ProjectModel.Impl;
using JetBrains.Util;
using Microsoft.Build.Evaluation;

namespace JetBrains.ProjectModel.MsBuild
{
    public interface IMsBuildSolution
    {
        [NotNull] SolutionFormatVersion Version { get; }
        [NotNull] ProjectCollection ProjectCollection { get; }

        /// <summary>
        /// Both lookups may return null, so callers must check the result.
        /// </summary>
        [CanBeNull] IMsBuildProject GetProjectByGuid(Guid targetProjectGuid);
        [CanBeNull] IMsBuildProject GetProjectByLocation(FileSystemPath targetProjectLocation);
    }
}
