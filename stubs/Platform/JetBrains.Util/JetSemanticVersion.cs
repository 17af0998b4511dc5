// Stand-in for the platform's semantic version: four numeric parts (the fourth for .NET versions), a prerelease tag
// and build metadata, parsed from and written as "1.2.3[.4][-tag][+metadata]".
using System;
using System.Linq;

namespace JetBrains.Util
{
  public sealed class JetSemanticVersion : IEquatable<JetSemanticVersion>
  {
    private readonly Version myVersion;

    public JetSemanticVersion(int major, int minor, int build, int revision) : this(new Version(major, minor, build, revision), null, null)
    {
    }

    public JetSemanticVersion(Version version, string prerelease, string metadata)
    {
      myVersion = version ?? throw new ArgumentNullException(nameof(version));
      Prerelease = prerelease ?? "";
      Metadata = metadata ?? "";
    }

    public int Major => myVersion.Major;

    public int Minor => myVersion.Minor;

    public int Build => Math.Max(myVersion.Build, 0);

    public int Revision => Math.Max(myVersion.Revision, 0);

    public string Prerelease { get; }

    public string Metadata { get; }

    public static JetSemanticVersion FromVersion4(Version version) => new JetSemanticVersion(version, null, null);

    /// <summary>The numeric parts as a four-part version; the tags are dropped.</summary>
    public Version ToVersion4Lossy() => new Version(Major, Minor, Build, Revision);

    public static JetSemanticVersion Parse(string text)
    {
      if (text == null)
        throw new ArgumentNullException(nameof(text));
      string metadata = null, prerelease = null;
      var plus = text.IndexOf('+');
      if (plus >= 0)
      {
        metadata = text.Substring(plus + 1);
        text = text.Substring(0, plus);
      }
      var dash = text.IndexOf('-');
      if (dash >= 0)
      {
        prerelease = text.Substring(dash + 1);
        text = text.Substring(0, dash);
      }
      var parts = text.Split('.').Select(int.Parse).ToList();
      if (parts.Count < 1 || parts.Count > 4)
        throw new FormatException("Not a version: " + text);
      while (parts.Count < 4)
        parts.Add(0);
      return new JetSemanticVersion(new Version(parts[0], parts[1], parts[2], parts[3]), prerelease, metadata);
    }

    public override string ToString()
    {
      var text = Revision != 0 ? $"{Major}.{Minor}.{Build}.{Revision}" : $"{Major}.{Minor}.{Build}";
      if (Prerelease.Length > 0)
        text += "-" + Prerelease;
      if (Metadata.Length > 0)
        text += "+" + Metadata;
      return text;
    }

    public bool Equals(JetSemanticVersion other) =>
      other != null && ToVersion4Lossy() == other.ToVersion4Lossy() && string.Equals(Prerelease, other.Prerelease, StringComparison.OrdinalIgnoreCase);

    public override bool Equals(object obj) => Equals(obj as JetSemanticVersion);

    public override int GetHashCode() => ToVersion4Lossy().GetHashCode() ^ StringComparer.OrdinalIgnoreCase.GetHashCode(Prerelease);
  }
}
