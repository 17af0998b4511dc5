// Stand-in for the platform's properties of a C++ project (.vcxproj).
using System;
using System.Collections.Generic;
using PlatformID = JetBrains.Application.platforms.PlatformID;
using JetBrains.ProjectModel.Properties.CPP;
using JetBrains.ProjectModel.Properties.Managed;

namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public class VCXProjectProperties : ProjectPropertiesBase
  {
    public VCXProjectProperties(ICollection<Guid> projectTypeGuids, PlatformID platformId, TargetPlatformData targetPlatformData)
      : base(projectTypeGuids, platformId, targetPlatformData, new ManagedProjectBuildSettings(), new VCXProjectConfiguration())
    {
    }
  }
}
