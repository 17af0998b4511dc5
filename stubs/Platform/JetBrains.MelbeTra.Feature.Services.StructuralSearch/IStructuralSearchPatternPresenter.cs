// Stand-in for the structural search engine's presentation of a pattern to the user (the engine is not rebuilt): its
// search text and its comment.
namespace JetBrains.MelbeTra.Feature.Services.StructuralSearch
{
  public interface IStructuralSearchPatternPresenter
  {
    string GetSearchPresentation();

    string GetSearchCommentPresentation();
  }
}
