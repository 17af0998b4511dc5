// Stand-in for the platform's preferences of the search of a project: none, or also among unloaded projects.
using System;

namespace JetBrains.ProjectModel.Search
{
  [Flags]
  public enum ProjectSearchPreferences
  {
    None = 0,
    NoPreferences = None,
    IncludeUnloaded = 1,
    Any = IncludeUnloaded
  }
}
