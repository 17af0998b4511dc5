// Stand-in for the product's domain where a declared element can be reached from: its kind (public, internal, ...).
namespace JetBrains.MelbeTra.Psi
{
  public class AccessibilityDomain
  {
    public AccessibilityDomain(AccessibilityDomainType domainType)
    {
      DomainType = domainType;
    }

    public AccessibilityDomainType DomainType { get; }

    public enum AccessibilityDomainType
    {
      PUBLIC,
      PROTECTED_AND_INTERNAL,
      INTERNAL,
      PROTECTED,
      PROTECTED_OR_INTERNAL,
      PRIVATE,
      NONE
    }
  }
}
