// Stand-in for the JavaScript-to-TypeScript transformations' engine (an engine, not rebuilt; it rewrites no file
// here): the requests run through it, in order.
using System.Collections.Generic;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.JavaScript.js2tsTools
{
  [SolutionComponent]
  public class TransformerManager
  {
    public List<TransformationRequest> Transformed { get; } = new List<TransformationRequest>();
  }
}
