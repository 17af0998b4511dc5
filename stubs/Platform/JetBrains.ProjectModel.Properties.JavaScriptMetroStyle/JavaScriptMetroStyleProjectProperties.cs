// Stand-in for the platform's properties of a Windows Store app written in JavaScript, with its project type GUID.
using System;
using System.Collections.Generic;
using PlatformID = JetBrains.Application.platforms.PlatformID;
using JetBrains.ProjectModel.Properties.CPP;

namespace JetBrains.ProjectModel.Properties.JavaScriptMetroStyle
{
  public class JavaScriptMetroStyleProjectProperties : ProjectPropertiesBase
  {
    public static readonly Guid ProjectTypeGuid = new Guid("262852C6-CD72-467D-83FE-5EEB1973A190");

    public JavaScriptMetroStyleProjectProperties(ICollection<Guid> projectTypeGuids, PlatformID platformId, TargetPlatformData targetPlatformData)
      : base(projectTypeGuids, platformId, targetPlatformData, null)
    {
    }
  }
}
