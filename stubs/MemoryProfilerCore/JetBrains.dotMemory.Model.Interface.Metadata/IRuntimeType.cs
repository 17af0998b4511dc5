// Stand-in for the memory profiler's type of objects at run time.
using System.Collections.Generic;
using JetBrains.dotMemory.Dal.Interface.Metadata;

namespace JetBrains.dotMemory.Model.Interface.Metadata
{
  public interface IRuntimeType : IEitherType
  {
    TypeId Id { get; }

    TypeKind Kind { get; }

    bool IsRegular(out IRuntimeRegularType regularType);

    bool IsArray(out IRuntimeArrayType arrayType);

    /// <summary>The interfaces that the type implements, with those of its base types.</summary>
    IEnumerable<IDeclaredType> GetInterfaces();

    /// <summary>The declaration of the type, or of the element type of an array.</summary>
    ITypeDeclaration GetRelevantDeclaration();
  }
}
