// Stand-in for the language engine's access rights of a declared element.
namespace JetBrains.MelbeTra.Psi
{
  public enum AccessRights
  {
    PUBLIC,
    INTERNAL,
    PROTECTED,
    PROTECTED_OR_INTERNAL,
    PROTECTED_AND_INTERNAL,
    PRIVATE,
    NONE
  }
}
