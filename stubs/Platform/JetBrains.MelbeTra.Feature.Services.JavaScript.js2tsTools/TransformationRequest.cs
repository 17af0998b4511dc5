// Stand-in for a request of the JavaScript-to-TypeScript transformations (an engine, not rebuilt): the solution and the
// domain to transform, run through the transformations' engine.
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.JavaScript.js2tsTools
{
  public class TransformationRequest
  {
    private readonly TransformerManager myManager;

    public TransformationRequest(ISolution solution, ISearchDomain searchDomain, TransformerManager manager)
    {
      Solution = solution;
      SearchDomain = searchDomain;
      myManager = manager;
    }

    public ISolution Solution { get; }

    public ISearchDomain SearchDomain { get; }

    public void Transform() => myManager.Transformed.Add(this);
  }
}
