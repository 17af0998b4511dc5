using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.TextControl.ErrorStripe;

namespace JetBrains.Standalone.TextControl.TextControl.Internal
{
  /// <summary>
  /// The error stripe of a text control over the editor: it is shown while it has marks to show. Written from its
  /// caller (the text control).
  /// </summary>
  public class SyntaxEditorErrorStripeControl : ErrorStripeControlBase
  {
    private readonly IShellLocks myLocks;

    public SyntaxEditorErrorStripeControl(Lifetime lifetime, IShellLocks locks, IWindowsHookManager hookManager,
      IMainWindowPopupWindowContext popupWindowContext, ITheming theming) : base(lifetime)
    {
      myLocks = locks;
      MarkersToShow.Change.Advise(Lifetime, _ => InvalidateErrorStripe());
    }

    public override void InvalidateErrorStripe()
    {
      myLocks.AssertMainThread();
      ShouldBeVisible.Value = MarkersToShow.Value != null && MarkersToShow.Value.Count > 0;
    }
  }
}
