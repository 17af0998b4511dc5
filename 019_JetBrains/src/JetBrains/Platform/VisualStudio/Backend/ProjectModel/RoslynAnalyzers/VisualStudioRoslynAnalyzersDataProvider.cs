/*
 * Mirrors the frontend's per-project Roslyn supported-diagnostics map into a local dictionary
 * exposed through IRoslynAnalyzersDataProvider; without the optional interop that dictionary stays
 * empty.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using JetBrains.Application.Parts;
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.RoslynAnalyzers;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.RoslynAnalyzers
{
  [SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
  public class VisualStudioRoslynAnalyzersDataProvider : IRoslynAnalyzersDataProvider
  {
    public VisualStudioRoslynAnalyzersDataProvider(Lifetime lifetime, [Optional] IRoslynRoslynAnalyzersDataProvider roslynAnalyzersDataProvider)
    {
      // Created first so the property exists even without the interop.
      SupportedDiagnostics = new DictionaryEvents<RoslynProjectId, IDictionary<string, (int, bool, bool)>>("VisualStudioRoslynAnalyzersDataProvider::SupportedDiagnostics");
      if (roslynAnalyzersDataProvider == null)
        return;

      // View runs the handler for each current and later entry with a lifetime scoped to that
      // entry; Bracket copies the entry in now and removes its key once that lifetime ends.
      roslynAnalyzersDataProvider.SupportedDiagnostics.View(lifetime, (valueLifetime, pair) =>
      {
        valueLifetime.Bracket(() => SupportedDiagnostics[pair.Key] = pair.Value, () => SupportedDiagnostics.Remove(pair.Key));
      });
    }

    public IDictionaryEvents<RoslynProjectId, IDictionary<string, (int, bool, bool)>> SupportedDiagnostics { get; }
  }
}
