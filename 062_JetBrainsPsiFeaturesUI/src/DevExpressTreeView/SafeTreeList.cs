using System.Windows.Forms;
using DevExpress.XtraTreeList;
using JetBrains.Annotations;
using JetBrains.Application.UI.Components;
using JetBrains.CommonControls;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  /// <summary>
  /// Base class for TreeList controls that need to be safe wrt synchronization on cross-threads exceptions and/or because 
  /// Environment is null
  /// </summary>
  public abstract class SafeTreeList : TreeList, ITopLevelOwner
  {
    public IUIApplication Environment { get; private set; }

    /// <summary>
    /// The environment may be null; it is stored and handed to the control manager unchanged.
    /// </summary>
    protected SafeTreeList([JetBrains.Annotations.CanBeNull] IUIApplication environment)
    {
      Environment = environment;
      SafeControlManager.Register(this, environment); //note this prevents leaks
    }

    protected override void Dispose(bool disposing)
    {
      // The base control is disposed first, and only then is the manager told, so it sees the
      // control already torn down.
      base.Dispose(disposing);
      SafeControlManager.ControlDisposed(this, disposing, Environment);
    }

    /// <summary>
    /// Explicit implementation exposes the protected GetTopLevel through the interface without
    /// making it public on the class.
    /// </summary>
    bool ITopLevelOwner.GetTopLevel()
    {
      return base.GetTopLevel();
    }
  }
}
