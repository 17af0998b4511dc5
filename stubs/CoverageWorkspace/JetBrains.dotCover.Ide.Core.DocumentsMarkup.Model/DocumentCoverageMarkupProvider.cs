// Stand-in for the coverage tool's provider of the coverage markup of the solution's documents: a document's markup
// shows the statements of the active workspace's snapshot that stand in the document's file, each with the range that
// the snapshot gives and whether it ran. It changes when another workspace becomes active or its snapshot changes, and
// after an edit of the document its statements' ranges are marked as changed until then.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Ide.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Workspace.Local;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model
{
  [SolutionComponent]
  public sealed class DocumentCoverageMarkupProvider : IDocumentCoverageMarkupProvider
  {
    private readonly IActiveWorkspaceTracker myActiveWorkspaceTracker;
    private readonly Dictionary<IDocument, Markup> myMarkups = new Dictionary<IDocument, Markup>();

    public DocumentCoverageMarkupProvider(Lifetime lifetime, IActiveWorkspaceTracker activeWorkspaceTracker)
    {
      myActiveWorkspaceTracker = activeWorkspaceTracker;
      var workspaceLifetimes = new SequentialLifetimes(lifetime);
      void OnWorkspace(IWorkspace workspace)
      {
        var workspaceLifetime = workspaceLifetimes.Next();
        OnCoverageChanged();
        workspace?.SnapshotContainer.Change.Advise(workspaceLifetime, (ILightContainer _) => OnCoverageChanged());
      }
      activeWorkspaceTracker.ActiveWorkspace.Change.Advise(lifetime, (IWorkspace workspace) => OnWorkspace(workspace));
      OnWorkspace(activeWorkspaceTracker.ActiveWorkspace.Value);
    }

    public IDocumentCoverageMarkup TryGetOrCreateCoverageMarkup(IDocument document, Lifetime lifetime)
    {
      if (document == null)
        return null;
      lock (myMarkups)
      {
        if (myMarkups.TryGetValue(document, out var markup))
          return markup;
        markup = new Markup(document, this);
        myMarkups.Add(document, markup);
        document.DocumentChanged += markup.OnDocumentChanged;
        lifetime.OnTermination(() =>
        {
          lock (myMarkups)
            myMarkups.Remove(document);
          document.DocumentChanged -= markup.OnDocumentChanged;
        });
        return markup;
      }
    }

    public IDocumentCoverageMarkup TryGetCoverageMarkup(IDocument document)
    {
      lock (myMarkups)
        return document != null && myMarkups.TryGetValue(document, out var markup) ? markup : null;
    }

    private void OnCoverageChanged()
    {
      List<Markup> markups;
      lock (myMarkups)
        markups = myMarkups.Values.ToList();
      foreach (var markup in markups)
        markup.OnCoverageChanged();
    }

    /// <summary>The members of the active workspace's snapshot; none while there is none.</summary>
    private IEnumerable<CoveredMember> SnapshotMembers() =>
      myActiveWorkspaceTracker.ActiveWorkspace.Value?.SnapshotContainer.Value?.TryGetComponent<CoverageSnapshot>()?.Members ??
      Enumerable.Empty<CoveredMember>();

    private sealed class Markup : IDocumentCoverageMarkup
    {
      private readonly IDocument myDocument;
      private readonly DocumentCoverageMarkupProvider myProvider;
      private bool myDocumentChanged;

      public Markup(IDocument document, DocumentCoverageMarkupProvider provider)
      {
        myDocument = document;
        myProvider = provider;
      }

      public ISignal<CoverageChangedEventArgs> CoverageChanged { get; } = new Signal<CoverageChangedEventArgs>("DocumentCoverageMarkup.CoverageChanged");

      public void OnCoverageChanged()
      {
        myDocumentChanged = false;
        CoverageChanged.Fire(CoverageChangedEventArgs.Empty);
      }

      public void OnDocumentChanged(object sender, EventArgs<DocumentChange> args)
      {
        if (myDocumentChanged)
          return;
        myDocumentChanged = true;
        CoverageChanged.Fire(CoverageChangedEventArgs.Empty);
      }

      public IEnumerable<Pair<TextRange, StatementCoverageInfo>> GetCoverageOver(TextRange range)
      {
        var path = myDocument.TryGetProjectFile()?.Location.FullPath ?? myDocument.TryGetFilePath()?.FullPath;
        if (path == null)
          return Enumerable.Empty<Pair<TextRange, StatementCoverageInfo>>();

        var statements = new List<Pair<TextRange, bool>>();
        var id = 0;
        foreach (var member in myProvider.SnapshotMembers())
        {
          var inDocument = member.StatementRanges != null && string.Equals(member.Document, path, StringComparison.OrdinalIgnoreCase);
          for (var i = 0; i < member.Statements.Length; i++, id++)
            if (inDocument && i < member.StatementRanges.Length)
              statements.Add(Pair.Of(member.StatementRanges[i], member.Statements[i]));
        }

        var status = myDocumentChanged ? StatementRangeStatus.DocumentChanged : StatementRangeStatus.Normal;
        return statements
          .Select((statement, index) => new {statement, index})
          .Where(s => s.statement.First.StartOffset < range.EndOffset && range.StartOffset < s.statement.First.EndOffset)
          .OrderBy(s => s.statement.First.StartOffset)
          .Select(s => Pair.Of(s.statement.First, new StatementCoverageInfo(
            new StatementInfo(new JetBrains.dotCover.Workspace.Contract.DocumentsMarkup.StatementId(s.index), ZIndex(s.statement.First, statements), status), new SimpleCoverageDetails(s.statement.Second))))
          .ToList();
      }

      /// <summary>How many other statements hold the statement's range: the inner ones stand higher.</summary>
      private static int ZIndex(TextRange range, List<Pair<TextRange, bool>> statements) =>
        statements.Count(other => !other.First.Equals(range) && other.First.StartOffset <= range.StartOffset && range.EndOffset <= other.First.EndOffset);
    }
  }
}
