// Stand-in for the memory profiler's declared type that is no array nor generic parameter.
using System.Collections.Generic;
using JetBrains.dotMemory.Dal.Interface.Metadata;

namespace JetBrains.dotMemory.Model.Interface.Metadata
{
  public interface IDeclaredRegularType : IDeclaredType
  {
    /// <summary>The type of the snapshot that the declaration is of.</summary>
    TypeId Id { get; }

    string Name { get; }

    IReadOnlyList<IDeclaredType> DeclaredGenerics { get; }

    IEnumerable<IDeclaredRegularType> Interfaces { get; }

    /// <summary>The name with its namespace, without generic arguments.</summary>
    string FullyQualifiedName { get; }
  }
}
