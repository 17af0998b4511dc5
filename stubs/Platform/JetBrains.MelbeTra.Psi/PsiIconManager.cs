// Stand-in for the language engine's icons of code elements (an engine and the IDE's icon renderer, not rebuilt): an
// element's icon id is named after the kind of element it is; no icon is drawn here.
using JetBrains.ProjectModel;
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Psi
{
  [SolutionComponent]
  public class PsiIconManager
  {
    /// <summary>The icon of the element as the language shows it; whether it is marked as used does not change it here.</summary>
    public IconId GetImage(IDeclaredElement element, PsiLanguageType language, bool markAsUsed) =>
      new IconId(element is ITypeElement ? nameof(ITypeElement) : nameof(IDeclaredElement));

    /// <summary>The icon of the element in the language it is shown in.</summary>
    public IconId GetImage(IDeclaredElement element) => GetImage(element, element.GetPresentationLanguage(), false);

    /// <summary>The icon of a kind of element, named after it.</summary>
    public IconId GetImage(DeclaredElementType elementType) => new IconId(elementType.Name);
  }
}
