/*
 * Exercises the classification taggers that the layer manager gives for each highlighting layer of
 * an editor document. OpenDocument registers the manager's services on a language and fills a
 * document with text. TaggerOfLayer gathers the document's taggers, because a layer's tagger
 * exists only after that step. The tests then attach a container of highlighters to a tagger and
 * query tags by range. They also batch change notifications and check what TagsChanged reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Text.Tagging;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using JetBrains.Application.Threading;
using JetBrains.Standalone.TextControl.TextControl.Services.Highlightings;
using NUnit.Framework;

namespace JetBrains.Standalone.TextControl.TextControl.Tests
{
  public class HighlightingLayersTests
  {
    private sealed class Classification : IClassificationTag
    {
    }

    // The text control's markup keeps the highlighters of a layer; the layer's tagger reads them over a range.
    private sealed class Highlighters : IRangeableActiproTagContainer<IClassificationTag>
    {
      /// <summary>
      /// A public list that the test fills directly; the tagger reads it only through
      /// GetBySnapshotRange.
      /// </summary>
      public readonly List<TagSnapshotRange<IClassificationTag>> Tags = new List<TagSnapshotRange<IClassificationTag>>();

      /// <summary>
      /// Only tags that overlap the asked range are returned, so a highlighter at 4..7 appears for
      /// 0..12 but not for 13..25.
      /// </summary>
      public IEnumerable<TagSnapshotRange<IClassificationTag>> GetBySnapshotRange(TextSnapshotRange snapshotRange) =>
        Tags.Where(tag => tag.SnapshotRange.OverlapsWith(snapshotRange));
    }

    private static (EditorDocument Document, SyntaxEditorLayerManager Manager) OpenDocument(string text)
    {
      // The editor's language takes the services of each shell component that provides some.
      var language = new SyntaxLanguage("CSharp");
      new SyntaxLanguageLayerManagerServiceProvider(new ShellLocks()).RegisterServices(language);
      var document = new EditorDocument {Language = language};
      document.SetText(text);
      return (document, language.GetService<SyntaxEditorLayerManager>());
    }

    private static IRangeableTagger<IClassificationTag> TaggerOfLayer(EditorDocument document, SyntaxEditorLayerManager manager, int layer)
    {
      // The layer's tagger is made when the editor gathers the document's taggers, not before.
      Assert.Throws<ApplicationException>(() => manager.GetClassificationTaggerCollection(document.Properties, layer));
      // ToList enumerates the sequence so every tagger is obtained; the list itself is discarded.
      document.GetTaggers<IClassificationTag>().ToList();
      return manager.GetClassificationTaggerCollection(document.Properties, layer);
    }

    [Test]
    public void AHighlighterOfALayerIsDrawnWhereTheEditorAsksForTheTagsOfItsText()
    {
      var (document, manager) = OpenDocument("var foo = 1;\nvar bar = 2;");
      var tagger = TaggerOfLayer(document, manager, 3000);
      var highlighters = new Highlighters();
      tagger.AttachContainer(highlighters);
      var snapshot = document.CurrentSnapshot;
      // "foo" sits at 4..7. The first line spans 0..12, its line feed is at 12, and the second
      // line runs from 13 to the end at 25.
      var foo = new TagSnapshotRange<IClassificationTag>(new TextSnapshotRange(snapshot, new TextRange(4, 7)), new Classification());
      highlighters.Tags.Add(foo);

      var firstLine = new NormalizedTextSnapshotRangeCollection(new[] {new TextSnapshotRange(snapshot, new TextRange(0, 12))});
      var secondLine = new NormalizedTextSnapshotRangeCollection(new[] {new TextSnapshotRange(snapshot, new TextRange(13, 25))});
      Assert.That(tagger.GetTags(firstLine, null), Is.EqualTo(new[] {foo}));
      Assert.That(tagger.GetTags(secondLine, null), Is.Empty);
      // A tagger takes one container, and a second attach throws.
      Assert.Throws<ApplicationException>(() => tagger.AttachContainer(new Highlighters()));
    }

    [Test]
    public void ChangesOfTagsInABatchAreToldOnceOverTheUnionOfTheirRanges()
    {
      var (document, manager) = OpenDocument("var foo = 1;\nvar bar = 2;");
      var tagger = TaggerOfLayer(document, manager, 1000);
      var told = new List<TextRange>();
      tagger.TagsChanged += (sender, args) => told.Add(args.SnapshotRange.TextRange);
      var snapshot = document.CurrentSnapshot;

      // Nothing is raised inside the batch. When the batch is disposed, the ranges 4..7 and 17..20
      // are reported once, as their union 4..20.
      using (tagger.CreateBatch())
      {
        tagger.NotifyTagsChanged(new TextSnapshotRange(snapshot, new TextRange(4, 7)));
        tagger.NotifyTagsChanged(new TextSnapshotRange(snapshot, new TextRange(17, 20)));
        Assert.That(told, Is.Empty);
      }
      // Outside a batch a change is reported at once, so it comes second in the list.
      tagger.NotifyTagsChanged(new TextSnapshotRange(snapshot, new TextRange(0, 3)));

      Assert.That(told, Is.EqualTo(new[] {new TextRange(4, 20), new TextRange(0, 3)}));
    }

  }
}
