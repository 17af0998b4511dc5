// Stand-in for the platform's configuration and platform of a solution, as its file names them ("Debug|Any CPU"); two
// are equal when their names are, whatever the case.
using System;

namespace JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations
{
  public sealed class SolutionConfigurationAndPlatform : ISolutionConfigurationAndPlatform
  {
    public SolutionConfigurationAndPlatform(string configuration, string platform)
    {
      Configuration = configuration;
      Platform = platform;
    }

    public string Configuration { get; }

    public string Platform { get; }

    /// <summary>The configuration and platform of "Configuration|Platform".</summary>
    public static SolutionConfigurationAndPlatform Parse(string text)
    {
      var bar = text.IndexOf('|');
      return bar < 0 ? new SolutionConfigurationAndPlatform(text.Trim(), "") : new SolutionConfigurationAndPlatform(text.Substring(0, bar).Trim(), text.Substring(bar + 1).Trim());
    }

    public override bool Equals(object obj) => obj is SolutionConfigurationAndPlatform other &&
                                               string.Equals(Configuration, other.Configuration, StringComparison.OrdinalIgnoreCase) &&
                                               string.Equals(Platform, other.Platform, StringComparison.OrdinalIgnoreCase);

    public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(ToString());

    public override string ToString() => Configuration + "|" + Platform;
  }
}
