// Stand-in for the platform's target platform of a project: framework, version and profile.
using System;
using JetBrains.Metadata.Utils;

namespace JetBrains.Application.platforms
{
  public class PlatformID
  {
    public PlatformID(FrameworkIdentifier identifier, Version version, ProfileIdentifier profile)
    {
      Identifier = identifier;
      Version = version;
      Profile = profile;
    }

    public static PlatformID CreateFromName(FrameworkIdentifier identifier, Version version) => new PlatformID(identifier, version, ProfileIdentifier.Default);

    public static PlatformID CreateFromName(string identifier, Version version) => CreateFromName(new FrameworkIdentifier(identifier), version);

    public FrameworkIdentifier Identifier { get; }

    /// <summary>Null when the project names no version that can be read.</summary>
    public Version Version { get; }

    public ProfileIdentifier Profile { get; }

    public override string ToString() => Identifier + ",Version=v" + Version;
  }
}
