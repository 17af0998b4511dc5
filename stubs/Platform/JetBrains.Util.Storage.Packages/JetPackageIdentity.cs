// Stand-in for the platform's NuGet package identity: an id, and a version where one is pinned.
using JetBrains.Util;

namespace JetBrains.Util.Storage.Packages
{
  public sealed class JetPackageIdentity
  {
    public JetPackageIdentity(string id, JetSemanticVersion version)
    {
      Id = id ?? throw new System.ArgumentNullException(nameof(id));
      Version = version;
    }

    public string Id { get; }

    public JetSemanticVersion Version { get; }

    public override string ToString() => Version == null ? Id : Id + "." + Version;

    public override bool Equals(object obj) =>
      obj is JetPackageIdentity other && string.Equals(other.Id, Id, System.StringComparison.OrdinalIgnoreCase) && Equals(other.Version, Version);

    public override int GetHashCode() => System.StringComparer.OrdinalIgnoreCase.GetHashCode(Id);
  }
}
