// Stand-in for the code model's indexer of an array type (the code model is an engine, not rebuilt): this[...] of its
// rank, as the type system gives arrays no indexer property of their own.
namespace JetBrains.MelbeTra.Psi.ExtensionsAPI.DeclaredElements
{
  public class ArrayIndexer : IProperty, ITypeOwner
  {
    public ArrayIndexer(IArrayType arrayType) => ArrayType = arrayType;

    public IArrayType ArrayType { get; }

    public string ShortName => "this";

    public ITypeElement ContainingType => null;

    public bool IsAuto => false;

    public bool IsIndexer => true;

    /// <summary>The type of the array's elements.</summary>
    public IType Type => ArrayType.ElementType;

    public override string ToString() => ArrayType + ".this";
  }
}
