// Stand-in for the platform's factory of Visual Basic project properties, with the Visual Basic project type GUIDs.
using System;
using System.Collections.Generic;
using PlatformID = JetBrains.Application.platforms.PlatformID;
using JetBrains.ProjectModel.Properties.CPP;

namespace JetBrains.ProjectModel.Properties.VB
{
  public static class VBProjectPropertiesFactory
  {
    public static readonly Guid VBProjectTypeGuid = new Guid("F184B08F-C81C-45F6-A57F-5ABD9991F28F");

    /// <summary>The type GUID that newer Visual Studio versions list SDK-style Visual Basic projects under.</summary>
    public static readonly Guid VBSdkProjectTypeGuid = new Guid("778DAE3C-4631-46EA-AA77-85C1314464D9");

    public static IProjectProperties CreateVBProjectProperties(ICollection<Guid> projectTypeGuids, PlatformID platformId,
      TargetPlatformData targetPlatformData) => new VBProjectProperties(projectTypeGuids, platformId, targetPlatformData);
  }
}
