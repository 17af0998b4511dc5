// Stand-in for the product's presentation of documented elements: the style of a member's presentation (shared, set by
// its callers) and a member's documentation as rich text.
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.Presentation
{
  public static class XmlDocPresenterUtil
  {
    public static readonly DeclaredElementPresenterStyle MemberPresentationStyle = new DeclaredElementPresenterStyle(NameStyle.PLAIN);
  }
}
