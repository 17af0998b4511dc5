// Stand-in for the product's operator of a .NET type.
namespace JetBrains.MelbeTra.Psi
{
  public interface IOperator : IFunction
  {
    /// <summary>Whether the language defines it (not a user-defined operator).</summary>
    bool IsPredefined { get; }
  }
}
