// Stand-in for the product's maker of the internal PSI module browser's panel (an engine, not rebuilt): with no
// interactive UI there is none.
using JetBrains.Application.UI.UIAutomation;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Internal.PsiModuleBrowser
{
  [SolutionComponent]
  public class PsiModuleBrowserPanelFactoryStub
  {
    public virtual Pair<EitherControl, ITreePanelActions> Create(Lifetime lifetime, TreeModelBrowserDescriptorPsi descriptor) =>
      Pair.Of<EitherControl, ITreePanelActions>(null, null);
  }
}
