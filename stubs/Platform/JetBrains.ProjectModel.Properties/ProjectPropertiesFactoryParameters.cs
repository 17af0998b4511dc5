// Stand-in for the platform's description of a project whose properties are to be made.
using System;
using System.Collections.Generic;
using PlatformID = JetBrains.Application.platforms.PlatformID;
using JetBrains.ProjectModel.Properties.CPP;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Properties
{
  public class ProjectPropertiesFactoryParameters
  {
    public ProjectPropertiesFactoryParameters(Guid projectTypeGuid, ICollection<Guid> projectTypeGuids, PlatformID platformId,
      TargetPlatformData targetPlatformData, FileSystemPath projectFolder, FileSystemPath projectFile)
    {
      ProjectTypeGuid = projectTypeGuid;
      ProjectTypeGuids = projectTypeGuids;
      PlatformId = platformId;
      TargetPlatformData = targetPlatformData;
      ProjectFolder = projectFolder;
      ProjectFile = projectFile;
    }

    public Guid ProjectTypeGuid { get; }

    public ICollection<Guid> ProjectTypeGuids { get; }

    /// <summary>Null for a project that targets no platform (a solution folder).</summary>
    public PlatformID PlatformId { get; }

    public TargetPlatformData TargetPlatformData { get; }

    public FileSystemPath ProjectFolder { get; }

    public FileSystemPath ProjectFile { get; }
  }
}
