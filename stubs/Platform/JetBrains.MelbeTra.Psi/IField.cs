// Stand-in for the product's field of a .NET type.
namespace JetBrains.MelbeTra.Psi
{
  public interface IField : ITypeMember
  {
  }
}
