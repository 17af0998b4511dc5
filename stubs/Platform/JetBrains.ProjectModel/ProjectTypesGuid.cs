// Stand-in for the platform's table of project type GUIDs (those that Visual Studio gives the kinds of project).
using System;

namespace JetBrains.ProjectModel
{
  public static class ProjectTypesGuid
  {
    public static readonly Guid SqlServerDatabaseProject = new Guid("00D1A9C2-B5F0-4AF3-8072-F6C62B433612");
  }
}
