// Stand-in for the product's styles of presenting code elements in lists: a member after its type's name.
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.AspectLookupItems.Presentations
{
  public static class PresenterStyles
  {
    public static readonly DeclaredElementPresenterStyle TypeElementPresenterStyle = new DeclaredElementPresenterStyle(NameStyle.QUALIFIED);
  }
}
