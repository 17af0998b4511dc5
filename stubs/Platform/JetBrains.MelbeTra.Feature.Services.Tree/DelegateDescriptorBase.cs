// Stand-in for the platform's descriptor that hands a browser's work on to another descriptor: it lives with the
// lifetime, and its signal tells the views to update.
using JetBrains.DataFlow;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public abstract class DelegateDescriptorBase
  {
    protected DelegateDescriptorBase(Lifetime lifetime, TreeModelBrowserDescriptorBase descriptor)
    {
      NeedUpdate = new SimpleSignal(lifetime, "DelegateDescriptorBase.NeedUpdate");
    }

    /// <summary>Fired when the views should show the descriptor's tree again.</summary>
    public ISimpleSignal NeedUpdate { get; }
  }
}
