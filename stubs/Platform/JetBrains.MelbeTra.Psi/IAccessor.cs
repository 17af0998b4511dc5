// Stand-in for the product's accessor (get, set, add, remove) of a property or event: the member that owns it.
namespace JetBrains.MelbeTra.Psi
{
  public interface IAccessor : IFunction
  {
    IClrDeclaredElement OwnerMember { get; }
  }
}
