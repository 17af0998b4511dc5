// Stand-in for the platform's text control's lifetime and selection: a text control made by the stand-ins lives as
// long as its parameters, and has a selection of its own, kept here (empty at the caret until set).
using System.Runtime.CompilerServices;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.TextControl
{
  public static class TextControlEx
  {
    private static readonly ConditionalWeakTable<ITextControl, Selection> ourSelections = new ConditionalWeakTable<ITextControl, Selection>();

    extension(ITextControl textControl)
    {
      // Any text control other than TextControlImpl gets Eternal here, while a platform text
      // control ends with its own lifetime.
      public Lifetime Lifetime => (textControl as WinFormsImpl.TextControlImpl)?.Lifetime ?? Lifetime.Eternal;

      public ITextControlSelection Selection => ourSelections.GetValue(textControl, control => new Selection(control));
    }

    private sealed class Selection : ITextControlSelection
    {
      private readonly ITextControl myTextControl;
      private TextRange? myRange;

      public Selection(ITextControl textControl)
      {
        myTextControl = textControl;
        Ranges = new JetBrains.DataFlow.Property<EquatableList<Coords.TextControlPosRange>>("Selection.Ranges",
          new EquatableList<Coords.TextControlPosRange>(new Coords.TextControlPosRange[0]));
        Ranges.Change.Advise(Lifetime.Eternal, ranges =>
        {
          var docRanges = new Transport.DocOffsetAndVirtualRange[ranges.Count];
          for (var i = 0; i < ranges.Count; i++)
            docRanges[i] = new Transport.DocOffsetAndVirtualRange(ranges[i].Start.ToDocOffsetAndVirtual(), ranges[i].End.ToDocOffsetAndVirtual());
          if (ranges.Count > 0)
          {
            var last = ranges[ranges.Count - 1];
            myRange = new TextRange(System.Math.Min(last.Start.ToDocOffset(), last.End.ToDocOffset()),
              System.Math.Max(last.Start.ToDocOffset(), last.End.ToDocOffset()));
          }
          myTextControl.Transport.AwdSelection.Value = docRanges;
        });
      }

      public JetBrains.DataFlow.Property<EquatableList<Coords.TextControlPosRange>> Ranges { get; }

      public bool IsDisjoint() => Ranges.Value.Count > 1;

      public void Delete()
      {
        var ranges = new System.Collections.Generic.List<TextRange>();
        foreach (var range in Ranges.Value)
          ranges.Add(new TextRange(System.Math.Min(range.Start.ToDocOffset(), range.End.ToDocOffset()),
            System.Math.Max(range.Start.ToDocOffset(), range.End.ToDocOffset())));
        if (ranges.Count == 0)
          ranges.Add(OneDocRangeWithCaret());
        ranges.Sort((a, b) => b.StartOffset.CompareTo(a.StartOffset));
        foreach (var range in ranges)
          if (range.Length > 0)
            myTextControl.Document.ReplaceText(range, "");
        var start = ranges[ranges.Count - 1].StartOffset;
        myTextControl.Caret.MoveTo(start, CaretVisualPlacement.DontScrollIfVisible);
        var position = myTextControl.Coords.FromDocOffset(start);
        Ranges.Value = new EquatableList<Coords.TextControlPosRange>(new[] {new Coords.TextControlPosRange(position, position)});
      }

      public TextRange OneDocRangeWithCaret()
      {
        var caret = myTextControl.Caret.Offset();
        return myRange ?? new TextRange(caret, caret);
      }

      /// <summary>
      /// SetRange and Collapse only change the stored range, which OneDocRangeWithCaret then
      /// returns wherever the caret goes. Ranges, the caret and the IDE's side stay as they were,
      /// unlike the platform's selection, which shows the new range.
      /// </summary>
      public void SetRange(TextRange range) => myRange = range;

      public void Collapse(SelectionEnd end)
      {
        var range = OneDocRangeWithCaret();
        var offset = end == SelectionEnd.Start ? range.StartOffset : end == SelectionEnd.End ? range.EndOffset : myTextControl.Caret.Offset();
        myRange = new TextRange(offset, offset);
      }
    }
  }
}
