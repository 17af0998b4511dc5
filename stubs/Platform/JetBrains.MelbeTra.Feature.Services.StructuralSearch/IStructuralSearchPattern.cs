// Stand-in for the structural search engine's pattern (the engine is not rebuilt): its language, comment, replace
// pattern and presentation.
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.StructuralSearch
{
  public interface IStructuralSearchPattern
  {
    PsiLanguageType Language { get; }

    string Comment { get; }

    /// <summary>The pattern that replaces a match; null for a search alone.</summary>
    IStructuralSearchPattern ReplacePattern { get; }

    IStructuralSearchPatternPresenter Presenter { get; }
  }
}
