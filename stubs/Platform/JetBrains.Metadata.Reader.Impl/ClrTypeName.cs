// Stand-in for the platform's name of a .NET type from its full name (and the counts of type parameters of it and its
// containing types); names are equal by their full names.
using System.Collections.Generic;
using JetBrains.Metadata.Reader.API;

namespace JetBrains.Metadata.Reader.Impl
{
  public class ClrTypeName : IClrTypeName
  {
    public ClrTypeName(string fullName)
    {
      FullName = fullName;
      TypeParameterCounts = new int[0];
    }

    public ClrTypeName(string fullName, IList<int> typeParameterCounts) : this(fullName)
    {
      TypeParameterCounts = typeParameterCounts;
    }

    public string FullName { get; }

    public IList<int> TypeParameterCounts { get; }

    public override bool Equals(object obj) => obj is IClrTypeName other && other.FullName == FullName;

    public override int GetHashCode() => FullName?.GetHashCode() ?? 0;

    public override string ToString() => FullName;
  }
}
