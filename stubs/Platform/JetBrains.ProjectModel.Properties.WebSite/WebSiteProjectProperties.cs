// Stand-in for the platform's properties of a web site: its framework and language; a web site is not built.
using System;
using System.Collections.Generic;
using PlatformID = JetBrains.Application.platforms.PlatformID;

namespace JetBrains.ProjectModel.Properties.WebSite
{
  public class WebSiteProjectProperties : ProjectPropertiesBase
  {
    public WebSiteProjectProperties(ICollection<Guid> projectTypeGuids, PlatformID platformId, ProjectLanguage language)
      : base(projectTypeGuids, platformId, null, null)
    {
      Language = language;
    }

    public ProjectLanguage Language { get; }

    public override ProjectKind ProjectKind => ProjectKind.WEB_SITE;
  }
}
