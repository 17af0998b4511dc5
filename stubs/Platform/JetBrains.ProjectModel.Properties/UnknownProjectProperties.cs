// Stand-in for the platform's properties of a project of a kind it has no model for: no build settings.
using System;
using System.Collections.Generic;
using PlatformID = JetBrains.Application.platforms.PlatformID;
using JetBrains.ProjectModel.Properties.CPP;

namespace JetBrains.ProjectModel.Properties
{
  public class UnknownProjectProperties : ProjectPropertiesBase
  {
    public UnknownProjectProperties(ICollection<Guid> projectTypeGuids, PlatformID platformId, TargetPlatformData targetPlatformData)
      : base(projectTypeGuids, platformId, targetPlatformData, null)
    {
    }
  }
}
