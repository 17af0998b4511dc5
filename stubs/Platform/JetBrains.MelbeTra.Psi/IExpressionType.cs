// Stand-in for the product's type of an expression as the code model infers it: unknown where it infers none.
namespace JetBrains.MelbeTra.Psi
{
  public interface IExpressionType
  {
    bool IsUnknown { get; }

    /// <summary>The type; null where it is unknown.</summary>
    IType ToIType();
  }
}
