// Stand-in for the product's element that attributes are applied to (a type, a member, a parameter); its attributes are
// those that the language engine read of it (AttributesOwnerEx).
namespace JetBrains.MelbeTra.Psi
{
  public interface IAttributesOwner : IDeclaredElement
  {
  }
}
