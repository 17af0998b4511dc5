/*
 * Automation view model for the build-time tree: it carries the descriptor to display and the
 * shell locks whose reentrancy guard BuildTimeTreeView uses when it builds its panel.
 */
#region

using JetBrains.Application.Threading;
using JetBrains.Application.UI.UIAutomation;

#endregion

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.TimeTracking.ViewModel
{
  public class BuildTimeTreeViewModel : AAutomation
  {
    public BuildTimeTreeViewModel(BuildTimeTreeDescriptor descriptor, IShellLocks locks)
    {
      Descriptor = descriptor;
      Locks = locks;
    }

    public BuildTimeTreeDescriptor Descriptor { get; private set; }
    public IShellLocks Locks { get; private set; }
  }
}
