// Stand-in for the build helpers' view of the TeamCity build that runs this process: whether there is one, and its
// build properties (the file that TEAMCITY_BUILD_PROPERTIES_FILE names, "key=value" lines).
using System;
using System.Collections.Generic;
using System.IO;
using JetBrains.Util;

namespace JetBrains.Build.Helpers.TeamCity
{
  public sealed class TeamCityProperties
  {
    private readonly IDictionary<string, string> myProperties;

    private TeamCityProperties(IDictionary<string, string> properties)
    {
      myProperties = properties;
    }

    /// <summary>True when TEAMCITY_VERSION is set in the environment.</summary>
    public static bool GetIsRunningInTeamCity() => !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TEAMCITY_VERSION"));

    public static TeamCityProperties CreateFromRunningTeamCity()
    {
      var properties = new Dictionary<string, string>();
      var file = Environment.GetEnvironmentVariable("TEAMCITY_BUILD_PROPERTIES_FILE");
      if (!string.IsNullOrEmpty(file) && File.Exists(file))
        foreach (var line in File.ReadAllLines(file))
        {
          var eq = line.IndexOf('=');
          if (eq > 0 && !line.StartsWith("#"))
            properties[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\:", ":").Replace("\\\\", "\\");
        }
      return new TeamCityProperties(properties);
    }

    /// <summary>The agent's persistent cache folder (agent.persistent.cache.dir), else the temporary folder.</summary>
    public FileSystemPath GetPersistentCacheFolder() =>
      myProperties.TryGetValue("agent.persistent.cache.dir", out var dir) && !string.IsNullOrEmpty(dir)
        ? FileSystemPath.Parse(dir)
        : CompanySpecificFolderLocations.TempFolder;
  }
}
