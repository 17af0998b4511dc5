// Stand-in for the platform's margin of the editor's actions (the gutter's bulb): whether a text control shows it, and
// where a popup of its actions is placed for a position.
using JetBrains.Application.UI.PopupLayout;

namespace JetBrains.TextControl.JetActionMargin
{
  public interface IJetActionEditorMarginBehavior
  {
    bool IsGutterMarginEnabledAndNotSuppressed(ITextControl textControl);

    /// <summary>Null where the margin places no popup.</summary>
    PopupWindowContextSource TryGetPopupWindowContext(ITextControl textControl, DocOffsetAndVirtual position);
  }
}
