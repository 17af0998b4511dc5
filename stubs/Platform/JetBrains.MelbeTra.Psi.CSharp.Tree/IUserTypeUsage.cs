// Stand-in for the product's C# use of a type by its name (not a keyword, an array or a tuple).
namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface IUserTypeUsage : ITypeUsage
  {
    IReferenceName ScalarTypeName { get; }
  }
}
