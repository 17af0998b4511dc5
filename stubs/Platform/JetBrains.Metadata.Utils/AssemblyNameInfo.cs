// Stand-in for the platform's assembly name: the name and version of an assembly, or none.
using System;

namespace JetBrains.Metadata.Utils
{
  public class AssemblyNameInfo
  {
    public AssemblyNameInfo(string name, Version version)
    {
      Name = name ?? "";
      Version = version;
    }

    public AssemblyNameInfo(System.Reflection.AssemblyName name) : this(name.Name, name.Version)
    {
    }

    public static readonly AssemblyNameInfo Empty = new AssemblyNameInfo("", null);

    public string Name { get; }

    /// <summary>Null when not known.</summary>
    public Version Version { get; }

    public bool IsEmpty => Name.Length == 0;

    /// <summary>The name as text, quoted where needed.</summary>
    public string QuoteIfNeeded() => JetBrains.Util.StringUtil.QuoteIfNeeded(ToString());

    public override string ToString() => Version == null ? Name : Name + ", Version=" + Version;
  }
}
