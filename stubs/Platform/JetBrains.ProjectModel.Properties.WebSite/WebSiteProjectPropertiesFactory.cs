// Stand-in for the platform's factory of web sites' properties, with the web site project type GUID.
using System;
using System.Collections.Generic;
using PlatformID = JetBrains.Application.platforms.PlatformID;

namespace JetBrains.ProjectModel.Properties.WebSite
{
  public static class WebSiteProjectPropertiesFactory
  {
    public static readonly Guid ProjectTypeGuid = new Guid("E24C65DC-7377-472B-9ABA-BC803B73C61A");

    public static IProjectProperties CreateWebSiteProjectProperties(PlatformID platformId, ProjectLanguage language,
      ICollection<Guid> projectTypeGuids) => new WebSiteProjectProperties(projectTypeGuids, platformId, language);
  }
}
