// Stand-in for the structural search engine's descriptor of a search's results (the engine is not rebuilt): its search
// asks the engine's part for the pattern's language for the matches; shown, it is the host's find results window's.
using System.Collections.Generic;
using JetBrains.Application.UI.TreeModels;
using JetBrains.IDE.TreeBrowser;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch.Finding;

namespace JetBrains.MelbeTra.Features.StructuralSearch
{
  public class StructuralSearchResultsBrowserDescriptor : TreeModelBrowserDescriptor
  {
    private readonly TreeSimpleModel myModel = new TreeSimpleModel();

    public StructuralSearchResultsBrowserDescriptor(StructuralSearchRequest request) : base(request.Solution, null, null)
    {
      Request = request;
      Title.Value = "Search '" + request.Pattern.Presenter.GetSearchPresentation() + "'";
    }

    public StructuralSearchRequest Request { get; }

    public override TreeModel Model => myModel;

    public List<IStructuralMatchResult> Results { get; } = new List<IStructuralMatchResult>();

    /// <summary>Whether the host's find results window shows it.</summary>
    public bool IsShown { get; private set; }

    /// <summary>Finds the matches, each an occurrence in the model; false when there are none.</summary>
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

    public void ShowResults() => IsShown = true;
  }
}
