// Stand-in for the structural search engine's descriptor of the matches found for a replace (the engine is not rebuilt):
// a tree browser's descriptor whose model the engine fills with the occurrences.
using JetBrains.IDE.TreeBrowser;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.StructuralSearch
{
  public abstract class StructuralReplaceSearchResultsBrowserDescriptor : TreeModelBrowserDescriptor
  {
    protected StructuralReplaceSearchResultsBrowserDescriptor(ISolution solution) : base(solution, null, null)
    {
    }
  }
}
