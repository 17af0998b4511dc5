// Stand-in for the platform's id of a target framework of a project.

namespace JetBrains.Util.Dotnet.TargetFrameworkIds
{
  public class TargetFrameworkId
  {
    private string myName;

    /// <summary>The id named by the text (a moniker such as "net48" or a full name such as
    /// ".NETFramework,Version=v4.8"), compared without regard to case.</summary>
    public static TargetFrameworkId Create(string name) =>
      string.IsNullOrEmpty(name) ? throw new System.ArgumentException("No target framework name.", nameof(name)) : new TargetFrameworkId {myName = name};

    /// <summary>The id of the framework in the version, e.g. ".NETFramework,Version=v4.0".</summary>
    public static TargetFrameworkId Create(JetBrains.Metadata.Utils.FrameworkIdentifier identifier, System.Version version) =>
      new TargetFrameworkId {myName = identifier + ",Version=v" + version, Identifier = identifier, Version = version};

    /// <summary>The framework, when the id was made of it; else null.</summary>
    public JetBrains.Metadata.Utils.FrameworkIdentifier Identifier { get; private set; }

    /// <summary>The framework's version, when the id was made of it; else null.</summary>
    public System.Version Version { get; private set; }

    public override string ToString() => myName;

    public override bool Equals(object obj) => obj is TargetFrameworkId other && string.Equals(other.myName, myName, System.StringComparison.OrdinalIgnoreCase);

    public override int GetHashCode() => myName == null ? 0 : System.StringComparer.OrdinalIgnoreCase.GetHashCode(myName);
  }
}
