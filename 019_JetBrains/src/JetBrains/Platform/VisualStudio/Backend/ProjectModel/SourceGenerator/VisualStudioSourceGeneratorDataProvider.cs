/*
 * Mirrors the frontend's per-project source generator data into a local dictionary exposed through
 * ISourceGeneratorDataProvider; without the optional interop that dictionary stays empty.
 */
using System.Runtime.InteropServices;
using JetBrains.Application.Parts;
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.SourceGenerator;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.SourceGenerator
{
  [SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
  public class VisualStudioSourceGeneratorDataProvider : ISourceGeneratorDataProvider
  {
    public VisualStudioSourceGeneratorDataProvider(Lifetime lifetime, [Optional] ISourceGeneratorsInterop roslynSourceGeneratorDataProvider)
    {
      // Created before the null check so GeneratedSources is set even when no interop is injected.
      GeneratedSources = new DictionaryEvents<RoslynProjectId, SourceGeneratorProjectData>(lifetime, nameof(VisualStudioSourceGeneratorDataProvider) + "::" + nameof(GeneratedSources));
      if (roslynSourceGeneratorDataProvider == null)
        return;

      roslynSourceGeneratorDataProvider.GeneratedSources.View(lifetime, (valueLifetime, pair) =>
      {
        // Bracket copies each frontend entry in and removes its key when the entry's view lifetime
        // ends, so both maps hold the same projects.
        valueLifetime.Bracket(() => GeneratedSources[pair.Key] = pair.Value, () => GeneratedSources.Remove(pair.Key));
      });
    }

    public IDictionaryEvents<RoslynProjectId, SourceGeneratorProjectData> GeneratedSources { get; }
  }
}
