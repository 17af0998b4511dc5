// Stand-in for the CSS language engine's text styles of a property's name and value where they are shown.
using System.Drawing;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.Psi.Css.CodeStyle
{
  public static class CssTextStyle
  {
    public static readonly TextStyle PropertyName = TextStyle.FromForeColor(Color.DarkRed);

    public static readonly TextStyle PropertyValue = TextStyle.FromForeColor(Color.DarkBlue);
  }
}
