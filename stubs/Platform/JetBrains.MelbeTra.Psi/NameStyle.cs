// Stand-in for the product's form of an element's name in its presentation.
namespace JetBrains.MelbeTra.Psi
{
  public enum NameStyle
  {
    /// <summary>The short name.</summary>
    PLAIN,
    /// <summary>The name after the containing type's.</summary>
    QUALIFIED,
    /// <summary>The name after the containing type's full CLR name.</summary>
    FULL
  }
}
