// Stand-in for the product's array type of the code model: its element type and rank.
namespace JetBrains.MelbeTra.Psi
{
  public interface IArrayType : IType
  {
    IType ElementType { get; }

    int Rank { get; }
  }
}
