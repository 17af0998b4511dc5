using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Tree.Async;

namespace JetBrains.PsiFeatures.UIInteractive.Features.CallHierarchy.New
{
  /// <summary>
  /// The call hierarchy's panel of an asynchronous live tree: the integration's panel of the descriptor's tree, which
  /// the value tracking view builds on.
  /// </summary>
  public class AsyncLiveTreeModelPanel : JetBrains.Platform.VisualStudio.Util.TreeGridBrowser.AsyncLiveTreeModelPanel
  {
    public AsyncLiveTreeModelPanel(Lifetime lifetime, AsyncLiveTreeModelBrowserDescriptor descriptor)
      : base(lifetime, descriptor)
    {
    }
  }
}
