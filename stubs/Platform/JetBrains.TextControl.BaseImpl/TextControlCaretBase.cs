// Stand-in for the platform's base of a text control's caret: its position, which only the caret sets (through its
// token), its offset in the document, and a move to an offset handed to the text control's own caret.
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.TextControl.Coords;

namespace JetBrains.TextControl.BaseImpl
{
  public abstract class TextControlCaretBase : ITextControlCaret
  {
    protected readonly StandardPreconditions.ReadonlyToken myReadonly = new StandardPreconditions.ReadonlyToken("TextControlCaret");

    protected TextControlCaretBase(ITextControl textControl, IShellLocks locks)
    {
      TextControl = textControl;
      Position = new CaretPosition("TextControlCaret.Position");
      Position.EnsureReadonly(myReadonly);
      TextControlCaretPositionEx.Keep(this, Position);
    }

    public ITextControl TextControl { get; }

    public CaretPosition Position { get; }

    public int Offset() => Position.Value?.ToDocOffset() ?? 0;

    public void MoveTo(int offset, CaretVisualPlacement placement) =>
      MoveToCore(((TextControl as IWpfTextControl)?.Coords ?? TextControl.Coords).FromDocOffset(offset), false);

    public abstract void EnsureVisible();

    protected abstract void MoveToCore(ITextControlPos position, bool bAdvancedScrollMode);

    /// <summary>The caret's position: set through the caret's token only.</summary>
    public sealed class CaretPosition : Property<ITextControlPos>
    {
      public CaretPosition(string name) : base(name)
      {
      }

      public new void SetValue(ITextControlPos value, StandardPreconditions.ReadonlyToken token) => base.SetValue(value, token);
    }
  }
}
