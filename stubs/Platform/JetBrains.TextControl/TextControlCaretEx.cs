// Stand-in for the platform's caret and document of a text control: a text control made by the stand-ins has a caret of
// its own, kept here, and its document; the caret's offset in that document; the host scrolls the caret into view.
using System.Runtime.CompilerServices;
using JetBrains.DocumentModel;

namespace JetBrains.TextControl
{
  public static class TextControlCaretEx
  {
    private static readonly ConditionalWeakTable<ITextControl, ITextControlCaret> ourCarets = new ConditionalWeakTable<ITextControl, ITextControlCaret>();

    extension(ITextControl textControl)
    {
      public ITextControlCaret Caret => textControl as ITextControlCaret ?? ourCarets.GetValue(textControl, _ => NewCaret(textControl));

      public IDocument Document => (textControl as WinFormsImpl.TextControlImpl)?.Document;
    }

    extension(ITextControlCaret caret)
    {
      public DocumentOffset DocumentOffset() => new DocumentOffset(((caret as Caret)?.TextControl ?? caret as ITextControl)?.Document, caret.Offset());

      public void EnsureVisible()
      {
      }

      /// <summary>Moves the caret to the offset of its document.</summary>
      public void MoveTo(DocumentOffset offset, CaretVisualPlacement placement) => caret.MoveTo(offset.Offset, placement);

      /// <summary>Moves the caret to the position, which its position property then has.</summary>
      public void MoveTo(Coords.ITextControlPos position, CaretVisualPlacement placement)
      {
        caret.MoveTo(position.ToDocOffset(), placement);
        caret.Position.Value = position;
      }
    }

    /// <summary>A caret at the text's start, its position set there.</summary>
    private static Caret NewCaret(ITextControl textControl)
    {
      var caret = new Caret(textControl);
      caret.Position.Value = textControl.Coords.FromDocOffset(0);
      return caret;
    }

    private sealed class Caret : ITextControlCaret
    {
      private int myOffset;

      public Caret(ITextControl textControl)
      {
        TextControl = textControl;
      }

      public ITextControl TextControl { get; }

      public int Offset() => myOffset;

      public void MoveTo(int offset, CaretVisualPlacement placement) => myOffset = offset;
    }
  }
}
