// Stand-in for the platform's behaviour of the editors' margin of actions: shown where the behaviour applies, its popups
// in the main window's context.
using JetBrains.Application.UI.PopupLayout;

namespace JetBrains.TextControl.JetActionMargin
{
  public abstract class JetActionEditorMarginBehavior
  {
    protected JetActionEditorMarginBehavior(IMainWindowPopupWindowContext mainWindowPopupWindowContext)
    {
      MainWindowPopupWindowContext = mainWindowPopupWindowContext;
    }

    public IMainWindowPopupWindowContext MainWindowPopupWindowContext { get; }

    public abstract bool IsApplicable();
  }
}
