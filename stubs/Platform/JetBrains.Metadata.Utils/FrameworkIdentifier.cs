// Stand-in for the platform's framework identifier: the name of a target framework (".NETFramework", "UAP", ...).
using System;

namespace JetBrains.Metadata.Utils
{
  public class FrameworkIdentifier
  {
    public FrameworkIdentifier(string name)
    {
      Name = name;
    }

    public static readonly FrameworkIdentifier NetFramework = new FrameworkIdentifier(".NETFramework");

    public string Name { get; }

    public override bool Equals(object obj) => obj is FrameworkIdentifier other && string.Equals(other.Name, Name, StringComparison.OrdinalIgnoreCase);

    public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(Name);

    public override string ToString() => Name;
  }
}
