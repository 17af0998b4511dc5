// Stand-in for the structural search engine's descriptor of the matches found for a replace (the engine is not rebuilt):
// a tree browser's descriptor whose model the engine fills with the occurrences; made for a request, its search asks
// the engine's part for the pattern's language for the matches.
using System.Collections.Generic;
using JetBrains.Application.UI.TreeModels;
using JetBrains.IDE.TreeBrowser;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch.Finding;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.StructuralSearch
{
  public class StructuralReplaceSearchResultsBrowserDescriptor : TreeModelBrowserDescriptor
  {
    private readonly TreeSimpleModel myModel = new TreeSimpleModel();

    protected StructuralReplaceSearchResultsBrowserDescriptor(ISolution solution) : base(solution, null, null)
    {
    }

    /// <summary>The descriptor of the request's matches, titled after its pattern.</summary>
    public StructuralReplaceSearchResultsBrowserDescriptor(StructuralSearchRequest request) : this(request.Solution)
    {
      Request = request;
      Title.Value = "Replace '" + request.Pattern.Presenter.GetSearchPresentation() + "'";
    }

    public StructuralSearchRequest Request { get; }

    public override TreeModel Model => myModel;

    /// <summary>The matches found, each an occurrence in the model.</summary>
    public List<IStructuralMatchResult> Results { get; } = new List<IStructuralMatchResult>();

    /// <summary>Finds the matches; false when there are none.</summary>
    public bool Search()
    {
      var engine = JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponent<StructuralSearchEngine>();
      foreach (var match in engine.GetFactory(Request.Pattern.Language).FindMatches(Request))
      {
        Results.Add(match);
        myModel.Insert(null, new StructuralSearchOccurrence(match));
      }
      return Results.Count > 0;
    }
  }
}
