// Stand-in for the platform's factory of C# project properties, with the C# project type GUID.
using System;
using System.Collections.Generic;
using PlatformID = JetBrains.Application.platforms.PlatformID;
using JetBrains.ProjectModel.Properties.CPP;

namespace JetBrains.ProjectModel.Properties.CSharp
{
  public static class CSharpProjectPropertiesFactory
  {
    public static readonly Guid CSharpProjectTypeGuid = new Guid("FAE04EC0-301F-11D3-BF4B-00C04F79EFBC");

    public static IProjectProperties CreateCSharpProjectProperties(PlatformID platformId, ICollection<Guid> projectTypeGuids,
      TargetPlatformData targetPlatformData) => new CSharpProjectProperties(projectTypeGuids, platformId, targetPlatformData);
  }
}
