// Stand-in for the CSS language engine's kinds of declared elements, of which the icon manager gives the icons.
namespace JetBrains.MelbeTra.Psi.Css
{
  public sealed class CssDeclaredElementType : DeclaredElementType
  {
    public static readonly CssDeclaredElementType Property = new CssDeclaredElementType("CSS property");

    private CssDeclaredElementType(string name) : base(name)
    {
    }
  }
}
