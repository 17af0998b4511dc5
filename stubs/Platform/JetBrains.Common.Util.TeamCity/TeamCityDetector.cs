// Stand-in for the profilers' detection of a TeamCity build: its agent sets TEAMCITY_VERSION for the build's processes.
using System;

namespace JetBrains.Common.Util.TeamCity
{
  public static class TeamCityDetector
  {
    public static bool IsUnderTeamCity() => !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TEAMCITY_VERSION"));
  }
}
