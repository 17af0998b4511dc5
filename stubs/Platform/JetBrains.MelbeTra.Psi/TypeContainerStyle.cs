// Stand-in for the product's form of the type that contains an element, in its presentation.
namespace JetBrains.MelbeTra.Psi
{
  public enum TypeContainerStyle
  {
    /// <summary>Not shown.</summary>
    None,
    /// <summary>Its short name, before the element's.</summary>
    Short
  }
}
