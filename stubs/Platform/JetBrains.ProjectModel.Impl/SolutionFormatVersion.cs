// Stand-in for the platform's format versions of solution files, with the newest .NET Framework that each version's
// Visual Studio targets.
using System;

namespace JetBrains.ProjectModel.Impl
{
  public sealed class SolutionFormatVersion
  {
    private SolutionFormatVersion(string formatVersion, Version maxPlatformVersion)
    {
      FormatVersion = formatVersion;
      MaxPlatformVersion = maxPlatformVersion;
    }

    public static readonly SolutionFormatVersion Unknown = new SolutionFormatVersion(null, null);

    /// <summary>The version of the solution file's header ("Format Version 12.00"); Unknown for another.</summary>
    public static SolutionFormatVersion FromFileFormatVersion(string formatVersion)
    {
      switch (formatVersion)
      {
        case "8.00":
          return new SolutionFormatVersion(formatVersion, new Version(2, 0));
        case "9.00":
          return new SolutionFormatVersion(formatVersion, new Version(3, 5));
        case "10.00":
          return new SolutionFormatVersion(formatVersion, new Version(4, 0));
        case "11.00":
          return new SolutionFormatVersion(formatVersion, new Version(4, 5));
        case "12.00":
          return new SolutionFormatVersion(formatVersion, new Version(4, 8));
        default:
          return Unknown;
      }
    }

    public string FormatVersion { get; }

    /// <summary>Null for Unknown.</summary>
    public Version MaxPlatformVersion { get; }
  }
}
