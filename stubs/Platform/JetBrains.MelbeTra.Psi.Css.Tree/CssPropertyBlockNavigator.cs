// Stand-in for the CSS language engine's navigator from a statement to the property block that holds it.
namespace JetBrains.MelbeTra.Psi.Css.Tree
{
  public static class CssPropertyBlockNavigator
  {
    /// <summary>The block the statement stands in; null for none.</summary>
    public static ICssPropertyBlock GetByStatement(ICssPropertyStatement statement) => statement?.Parent as ICssPropertyBlock;
  }
}
