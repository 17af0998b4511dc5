// Stand-in for the product's event of a .NET type.
namespace JetBrains.MelbeTra.Psi
{
  public interface IEvent : ITypeMember
  {
  }
}
