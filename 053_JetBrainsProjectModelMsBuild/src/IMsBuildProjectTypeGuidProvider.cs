/*
 * Reads a project type GUID from an evaluated MSBuild project instance.
 */
using System;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild
{
    public interface IMsBuildProjectTypeGuidProvider
    {
        Guid TryGetProjectTypeGuid(ProjectInstance projectInstance);
    }
}
