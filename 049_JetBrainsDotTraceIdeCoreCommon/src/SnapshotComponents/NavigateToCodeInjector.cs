/*
 * Builds a snapshot component that passes the optional code-navigation service to the double-click
 * and Enter handling logic, tied to the given lifetime.
 */
using System.Runtime.InteropServices;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.DotTrace.DataStructures.Snapshot;
using JetBrains.DotTrace.Ide.Core.Common.ShellComponents;

namespace JetBrains.DotTrace.Ide.Core.Common.SnapshotComponents
{
  [SnapshotComponent]
  public class NavigateToCodeInjector
  {
    public NavigateToCodeInjector(Lifetime lifetime, 
      IdeDoubleClickAndEnterLogic logic, 
      [Optional] [CanBeNull] DotTrace.DataStructures.Navigation.INavigateToCode navigateToCode)
    {
      // navigateToCode can be null and is passed on unchanged.
      logic.SetNavigateToCodeLogic(lifetime, navigateToCode);
    }
  }
}
