// Stand-in for the product's types of the code model made by its type factory (the code model is an engine, not
// rebuilt): a type named by its CLR name, resolved when its element is known; arrays of a type; tuples.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Metadata.Reader.API;
using JetBrains.Metadata.Reader.Impl;

namespace JetBrains.MelbeTra.Psi
{
  public class ClrType : IDeclaredType
  {
    private readonly ITypeElement myElement;

    public ClrType(IClrTypeName name, ITypeElement element, bool isResolved, IList<IType> typeArguments = null)
    {
      Name = name;
      myElement = element;
      IsResolved = isResolved;
      TypeArguments = typeArguments ?? new IType[0];
    }

    public IClrTypeName Name { get; }

    public IList<IType> TypeArguments { get; }

    public bool IsResolved { get; }

    public bool IsOpenType => TypeArguments.Any(argument => argument == null || argument.IsOpenType);

    public IClrTypeName GetClrName() => Name;

    public ITypeElement GetTypeElement() => myElement;

    public override string ToString() =>
      TypeArguments.Count == 0 ? Name?.FullName : Name?.FullName + "<" + string.Join(", ", TypeArguments) + ">";

    public override bool Equals(object obj) => obj is ClrType other && Equals(other.Name, Name) && other.TypeArguments.SequenceEqual(TypeArguments);

    public override int GetHashCode() => Name?.GetHashCode() ?? 0;

    /// <summary>An array of the element type of the rank (its dimensions).</summary>
    public static ClrType Array(IType elementType, int rank) =>
      new ArrayType(elementType, rank);

    /// <summary>An array of a type, of a rank.</summary>
    private sealed class ArrayType : ClrType, IArrayType
    {
      public ArrayType(IType elementType, int rank) : base(new ClrTypeName("System.Array"), null, elementType?.IsResolved ?? false, new[] {elementType})
      {
        Rank = rank;
      }

      public IType ElementType => TypeArguments[0];
    }

    /// <summary>The rank of an array; 0 for a type that is none.</summary>
    public int Rank { get; private set; }
  }
}
