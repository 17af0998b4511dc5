// Stand-in for the product's property of a .NET type.
namespace JetBrains.MelbeTra.Psi
{
  public interface IProperty : ITypeMember
  {
  }
}
