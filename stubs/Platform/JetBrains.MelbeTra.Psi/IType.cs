// Stand-in for the product's type of the code model (of an expression, a value).
using JetBrains.Metadata.Reader.API;

namespace JetBrains.MelbeTra.Psi
{
  public interface IType
  {
    /// <summary>Whether the type stands for a type element (false for one not found).</summary>
    bool IsResolved { get; }

    /// <summary>Whether the type names type parameters not substituted (an open generic type).</summary>
    bool IsOpenType { get; }

    /// <summary>The CLR name of the type's element; null for a type without one (an array, a pointer).</summary>
    IClrTypeName GetClrName();
  }
}
