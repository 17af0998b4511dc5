// Stand-in for the platform's properties of a Visual Basic project.
using System;
using System.Collections.Generic;
using PlatformID = JetBrains.Application.platforms.PlatformID;
using JetBrains.ProjectModel.Properties.CPP;

namespace JetBrains.ProjectModel.Properties.VB
{
  public class VBProjectProperties : ProjectPropertiesBase
  {
    public VBProjectProperties(ICollection<Guid> projectTypeGuids, PlatformID platformId, TargetPlatformData targetPlatformData)
      : base(projectTypeGuids, platformId, targetPlatformData, new VBBuildSettings(), new VBProjectConfiguration())
    {
    }
  }
}
