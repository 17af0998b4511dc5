// Stand-in for the product's C# reference expression (a name, or a member of a qualifier).
namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface IReferenceExpression : IPrimaryExpression
  {
  }
}
