// Stand-in for the product's form of an element's kind (method, property...) in its presentation.
namespace JetBrains.MelbeTra.Psi
{
  public enum EntityKindForm
  {
    NONE,
    NORMAL,
    PERMANENT,
    PLURAL
  }
}
