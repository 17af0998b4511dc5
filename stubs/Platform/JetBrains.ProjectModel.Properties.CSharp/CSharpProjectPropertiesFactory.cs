// Stand-in for the platform's factory of C# project properties, with the C# project type GUIDs.
using System;
using System.Collections.Generic;
using PlatformID = JetBrains.Application.platforms.PlatformID;
using JetBrains.ProjectModel.Properties.CPP;

namespace JetBrains.ProjectModel.Properties.CSharp
{
  public static class CSharpProjectPropertiesFactory
  {
    public static readonly Guid CSharpProjectTypeGuid = new Guid("FAE04EC0-301F-11D3-BF4B-00C04F79EFBC");

    /// <summary>The type GUID that newer Visual Studio versions list SDK-style C# projects under.</summary>
    public static readonly Guid CSharpSdkProjectTypeGuid = new Guid("9A19103F-16F7-4668-BE54-9A1E7A4F7556");

    public static IProjectProperties CreateCSharpProjectProperties(PlatformID platformId, ICollection<Guid> projectTypeGuids,
      TargetPlatformData targetPlatformData) => new CSharpProjectProperties(projectTypeGuids, platformId, targetPlatformData);
  }
}
