// Stand-in for the platform's diagnostics that each project's Roslyn analyzers support, by id.
using System.Collections.Generic;
using JetBrains.DataFlow;

namespace JetBrains.ProjectModel.RoslynAnalyzers
{
  public interface IRoslynAnalyzersDataProvider
  {
    IDictionaryEvents<RoslynProjectId, IDictionary<string, (int, bool, bool)>> SupportedDiagnostics { get; }
  }
}
