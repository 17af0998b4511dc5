// Stand-in for the platform's anchor of a popup at an offset of a text control: the rectangle of the offset's character
// on the screen (the host draws the text control, so its place is not known here: the rectangle is empty).
using JetBrains.Application.Threading;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Util.Media;

namespace JetBrains.TextControl.Layout
{
  public class TextControlAnchoringRect : IPopupAnchor
  {
    public TextControlAnchoringRect(Lifetime lifetime, ITextControl textControl, DocOffset offset, IShellLocks locks)
    {
      Rectangle = new Property<JetPhysicalRect>(lifetime, "TextControlAnchoringRect.Rectangle", default(JetPhysicalRect));
    }

    public IProperty<JetPhysicalRect> Rectangle { get; }

    /// <summary>The anchor at the text control's caret.</summary>
    public static TextControlAnchoringRect CreateFromCaretStatic(Lifetime lifetime, ITextControl textControl, IShellLocks locks) =>
      new TextControlAnchoringRect(lifetime, textControl, (DocOffset) textControl.Caret.Offset(), locks);

    /// <summary>The anchor at the start of the range of the text control's text.</summary>
    public static TextControlAnchoringRect CreateFromRangeStatic(Lifetime lifetime, ITextControl textControl, JetBrains.Util.TextRange range, IShellLocks locks) =>
      new TextControlAnchoringRect(lifetime, textControl, (DocOffset) range.StartOffset, locks);
  }
}
