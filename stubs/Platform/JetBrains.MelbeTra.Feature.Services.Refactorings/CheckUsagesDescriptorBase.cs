// Stand-in for the refactoring engine's descriptor of a browser of the usages that a refactoring found, each to be
// checked or not (the engine is not rebuilt): the provider's usages, listed in one section.
using System.Linq;
using JetBrains.Application.UI.TreeModels;
using JetBrains.IDE.TreeBrowser;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public abstract class CheckUsagesDescriptorBase : OccurrenceBrowserDescriptor
  {
    protected CheckUsagesDescriptorBase(ISolution solution) : base(solution)
    {
    }

    public override TreeModel Model => OccurrenceSections.Select(section => section.Model).FirstOrDefault();

    /// <summary>Lists the provider's usages.</summary>
    public void SetOccurrences(IUsagesProvider usagesProvider)
    {
      SetResults(usagesProvider.Usages);
      RequestUpdate(UpdateKind.CollectAndUpdate, true);
    }
  }
}
