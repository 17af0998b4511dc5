// Stand-in for the commercial code editor's document of its editor: its properties, language and text (a snapshot per
// text set), and the taggers of a kind that its language's providers make for it, as the editor gathers them; its
// changes of text (replacements made in one go, none while it is read-only), tab size and read-only state.
using System;
using System.Collections.Generic;
using System.Linq;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Text.Tagging;
using ActiproSoftware.Text.Utility;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public class EditorDocument : IEditorDocument
  {
    private bool myIsReadOnly;

    public PropertyDictionary Properties { get; } = new PropertyDictionary();

    public ISyntaxLanguage Language { get; set; }

    public ITextSnapshot CurrentSnapshot { get; private set; } = new TextSnapshot("");

    /// <summary>The text of a new snapshot, of the next version.</summary>
    public void SetText(string text) => CurrentSnapshot = new TextSnapshot(text, CurrentSnapshot.Version.Number + 1);

    public IEnumerable<ITagger<T>> GetTaggers<T>() where T : ITag =>
      (Language as SyntaxLanguage)?.GetServices<ICodeDocumentTaggerProvider>().Select(provider => provider.GetTagger<T>(this))
      .Where(tagger => tagger != null) ?? Enumerable.Empty<ITagger<T>>();

    public bool IsReadOnly
    {
      get => myIsReadOnly;
      set
      {
        if (myIsReadOnly == value)
          return;
        myIsReadOnly = value;
        IsReadOnlyChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler IsReadOnlyChanged;

    public int TabSize { get; set; } = 4;

    public bool AutoConvertTabsToSpaces { get; set; }

    /// <summary>Told after each change of the text, with the snapshots before and after it.</summary>
    public event EventHandler<EditorSnapshotChangedEventArgs> TextChanged;

    public ITextChange CreateTextChange(TextChangeType type, TextChangeOptions options) => new TextChange(this, type, options);

    private sealed class TextChange : ITextChange
    {
      private readonly EditorDocument myDocument;
      private readonly List<(TextSnapshotRange Range, string Text)> myReplacements = new List<(TextSnapshotRange, string)>();

      public TextChange(EditorDocument document, TextChangeType type, TextChangeOptions options)
      {
        myDocument = document;
        Type = type;
        Options = options;
      }

      public TextChangeType Type { get; }

      public TextChangeOptions Options { get; }

      public void ReplaceText(TextSnapshotRange snapshotRange, string text) => myReplacements.Add((snapshotRange, text ?? ""));

      public bool Apply()
      {
        if (myDocument.IsReadOnly)
          return false;
        var before = myDocument.CurrentSnapshot;
        var text = before.Text;
        // The ranges are of the snapshot the change was made over: replaced from the last, so earlier offsets hold.
        foreach (var (range, newText) in myReplacements.OrderByDescending(replacement => replacement.Range.TextRange.StartOffset))
          text = text.Remove(range.TextRange.StartOffset, range.TextRange.EndOffset - range.TextRange.StartOffset).Insert(range.TextRange.StartOffset, newText);
        myDocument.SetText(text);
        myDocument.TextChanged?.Invoke(myDocument, new EditorSnapshotChangedEventArgs(before, myDocument.CurrentSnapshot, this));
        return true;
      }
    }
  }
}
