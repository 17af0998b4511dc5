using JetBrains.Application;
using JetBrains.DotTrace.DataStructures.Navigation;

namespace JetBrains.DotTrace.Ide.Core.Common.ShellComponents
{
  /// <summary>
  /// What a double-click or Enter on a function of the snapshot's views does in the IDE: navigation to its code, set by
  /// the snapshot that is open.
  /// </summary>
  [ShellComponent]
  public class IdeDoubleClickAndEnterLogic
  {
    private INavigateToCode myNavigateToCode;

    /// <summary>
    /// The navigation holds while the lifetime lasts; a later call replaces it.
    /// </summary>
    public void SetNavigateToCodeLogic(Lifetime lifetime, INavigateToCode navigateToCode)
    {
      myNavigateToCode = navigateToCode;
      lifetime.OnTermination(() =>
      {
        if (myNavigateToCode == navigateToCode)
          myNavigateToCode = null;
      });
    }
  }
}
