/*
 * Checks that the Visual Studio tagger of a buffer marks each statement of the shown document with
 * its coverage, and that the highlighting toggle turns the global switch off. The tagger is built
 * as the editor would build it. A mocked buffer and snapshot give the sizes of spans, and a
 * wrapped VS buffer is bound to the IDE's document. The nested ViewContext hands the tagger the
 * IDE's threading, settings, highlighting state and coverage markup provider. The toggle action is
 * made by reflection and driven through Update and Execute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Settings;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface;
using JetBrains.dotCover.Vs.Presentation.Highlighting;
using JetBrains.dotCover.Vs.Presentation.Highlighting.TextAdornments;
using JetBrains.dotCover.Vs.Presentation.VisualStudioComponents;
using JetBrains.dotCover.Workspace.Local;
using JetBrains.Util;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Utilities;
using Moq;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Presentation.Tests
{
  [TestFixture]
  public class HighlightingTests
  {
    private const string Source = "class Calculator { int Add(int a, int b) { Log(); return a + b; } void Log() { Write(); } }";

    [Test]
    public void EditorsTaggerMarksTheCoveredAndUncoveredStatementsOfTheSnapshotUntilHighlightingIsToggledOff()
    {
      using var ide = new VsCoverageIde(Source);
      ide.ShowSnapshot(
        new CoveredMember("App", "", "Calculator", "Add", new[] {true, true}, ide.SourceFile.FullPath, false, new[] {new TextRange(43, 49), new TextRange(50, 63)}),
        new CoveredMember("App", "", "Calculator", "Log", new[] {false}, ide.SourceFile.FullPath, false, new[] {new TextRange(79, 87)}));

      // Visual Studio makes the tagger of the buffer that shows the document, and tells it of the document.
      var snapshot = new Mock<ITextSnapshot>();
      // The length is mocked because a SnapshotSpan is checked against its snapshot's length, and
      // the spans below run up to Source.Length.
      snapshot.Setup(s => s.Length).Returns(Source.Length);
      var buffer = new Mock<ITextBuffer>();
      buffer.Setup(b => b.CurrentSnapshot).Returns(snapshot.Object);
      // Gives the buffer a real, empty property collection, so Properties is not left at the
      // mock's default.
      buffer.Setup(b => b.Properties).Returns(new PropertyCollection());
      var vsBuffer = new JetBrains.VsIntegration.Interop.Shim.TextManager.Documents.IVsTextBuffer(Mock.Of<Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer>());
      // The tagger is given this wrapper, whose document is the IDE's shown document with the
      // snapshot's coverage.
      vsBuffer.JetDocument.Value = ide.Document;
      var tagger = new VsDocumentCoverageMarkupTagger(buffer.Object, vsBuffer, new ViewContext(ide));
      var whole = new NormalizedSnapshotSpanCollection(new SnapshotSpan(snapshot.Object, 0, Source.Length));
      // Tags are asked for over the whole text, from 0 to Source.Length.
      VsCoverageIde.RunUntil(() => tagger.GetTags(whole).Any());
      var tags = tagger.GetTags(whole).Select(tag => (tag.Span.Start.Position, tag.Span.End.Position, tag.Tag.StatementCoverageInfo.CoverageDetails.IsCovered));
      // The covered flags follow the snapshot: both of Add's statements were covered, and Log's
      // Write() was not.
      Assert.That(tags, Is.EqualTo(new[] {(43, 49, true), (50, 63, true), (79, 87, false)}));
      var firstLine = new NormalizedSnapshotSpanCollection(new SnapshotSpan(snapshot.Object, 0, 45));
      // The span 0–45 overlaps only "Log();" at 43–49; the statements at 50 and 79 start past it,
      // so one tag comes back.
      Assert.That(tagger.GetTags(firstLine).Select(tag => tag.Span.Start.Position), Is.EqualTo(new[] {43}));

      var highlighting = ide.Get<IGlobalHighlightingState>().HighlightingEnabled;
      Assert.That(highlighting.Value, Is.True);
      // The action type is looked up by name and built with CreateInstance's nonPublic flag set,
      // which also allows a non-public parameterless constructor.
      var toggle = (IExecutableAction) Activator.CreateInstance(typeof(VsDocumentCoverageMarkupTagger).Assembly
        .GetType("JetBrains.dotCover.Vs.Presentation.Highlighting.Actions.ToggleHighlightingAction"), true);
      Assert.That(toggle.Update(ide.Context, null, () => true), Is.True);
      toggle.Execute(ide.Context, () => { });
      Assert.That(highlighting.Value, Is.False);
      // Toggling writes false to the default in settings as well as to the live state.
      Assert.That(ide.Settings.GetValue((HighlightingSettings s) => s.HighlightingEnabledByDefault), Is.False);
    }

    /// <summary>What the editor's components of a view are given: the IDE's threading and the documents' coverage.</summary>
    private sealed class ViewContext : IVsTextViewContextContainer<IVsTextViewContext>, IVsTextViewContext
    {
      public ViewContext(VsCoverageIde ide)
      {
        Threading = ide.Get<IShellLocks>();
        SettingsStore = ide.Settings;
        GlobalHighlightingState = ide.Get<IGlobalHighlightingState>();
        DocumentCoverageMarkupProvider = ide.Get<IDocumentCoverageMarkupProvider>();
        // The view context is a property whose value is this object itself.
        Context = new Property<IVsTextViewContext>("ViewContext", this);
      }

      public IProperty<IVsTextViewContext> Context { get; }
      public IThreading Threading { get; }
      public ISettingsStore SettingsStore { get; }
      public IMainWindow MainWindow => null;
      public IMainWindowPopupWindowContext MainWindowPopupWindowContext => null;
      public IGlobalHighlightingState GlobalHighlightingState { get; }
      public IDocumentCoverageMarkupProvider DocumentCoverageMarkupProvider { get; }
      /// <summary>
      /// No marker or adornment presentation factories are handed out; the test reads only the
      /// tagger's tags.
      /// </summary>
      public IEnumerable<IVsDocumentCoverageMarkerPresentationFactory> DocumentCoverageMarkerPresentationFactories => new IVsDocumentCoverageMarkerPresentationFactory[0];
      public IEnumerable<IVsDocumentCoverageAdornmentPresentationFactory> DocumentCoverageAdornmentPresentationFactories => new IVsDocumentCoverageAdornmentPresentationFactory[0];
    }
  }
}
