/*
 * Queues model changes from any thread and applies them in batches to the bound collection of
 * builder tree items. AddChanges appends under a lock and fires a grouping event, and after its
 * 100 ms grouping window ApplyChanges takes a snapshot of the pending list. Under a queued read
 * lock, ApplyChanges turns each change into items to remove or add, and applies the removals
 * first. Build events become BuildEventNodeValue items whose text, source file and document range
 * are computed lazily. GetRange and GetOffsetByCoords map the event's line and column numbers to
 * document offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.BindableLinq.Collections;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.Platform.BuildEvents;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ModelChanges;
using JetBrains.Threading;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.Util.dataStructures;
using JetBrains.Util.dataStructures.TypedIntrinsics;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  internal class BuilderModelChangeManager
  {
    private readonly JetBrains.Lifetimes.Lifetime myLifetime;
    private readonly IShellLocks myLocks;
    private readonly BindableCollection<IBuilderTreeNodeValue> myItems;
    private readonly ISolution mySolution;
    private readonly DocumentManager myDocumentManager;
    /// <summary>
    /// Fired on each AddChanges call. It runs ApplyChanges on the guarded context after the 100 ms
    /// grouping window, so a burst of changes is handled in one pass.
    /// </summary>
    private GroupingEvent myUpdateRequiredEvent;


    /// <summary>
    /// Guards myChanges, which AddChanges writes from callers' threads and ApplyChanges drains.
    /// </summary>
    private object mySyncObject = new object();
    [NotNull] private List<IBuilderModelChange> myChanges;

    private ILogger myLogger = Logger.GetLogger(typeof (BuilderModelChangeManager));

    public BuilderModelChangeManager(JetBrains.Lifetimes.Lifetime lifetime, IShellLocks locks,
      [NotNull] BindableCollection<IBuilderTreeNodeValue> items,
      ISolution solution,
      [NotNull] DocumentManager documentManager)
    {
      myLifetime = lifetime;
      myLocks = locks;
      myItems = items;
      mySolution = solution;
      myDocumentManager = documentManager;
      myChanges = new List<IBuilderModelChange>();
      myUpdateRequiredEvent = locks.GroupingEvents[Rgc.Guarded].CreateEvent(lifetime, "BuilderModelChangeManager::ApplyChanges", TimeSpan.FromMilliseconds(100), ApplyChanges);

    }

    /// <summary>
    /// Changes are kept in call order. An empty params array adds nothing, but the event still
    /// fires.
    /// </summary>
    public void AddChanges(params IBuilderModelChange[] changes)
    {
      lock (mySyncObject)
      {
        myChanges.AddRange(changes);
      }
      myUpdateRequiredEvent.FireIncoming();
    }

    private void ApplyChanges()
    {
      List<IBuilderModelChange> changes;
      // Taking a copy and clearing under the lock lets new changes arrive while this batch is
      // processed; those wait for the next firing of the grouping event.
      lock (mySyncObject)
      {
        changes = myChanges.ToList();
        myChanges.Clear();
      }
      // Both lists are filled by scanning myItems before any of this batch's additions exist. A
      // delete-children or clear change therefore only removes items already in the collection,
      // not ones added earlier in the same batch.
      myLocks.QueueReadLock(myLifetime, "process new items", () =>
      {
        var itemsToRemove = new List<IBuilderTreeNodeValue>();
        var itemsToAdd = new List<IBuilderTreeNodeValue>();
        foreach (var bli in changes)
        {
          // Removes every build event item whose project matches the parent's project; the project
          // nodes themselves stay.
          var change = bli as BuilderModelDeleteChildrenChange;
          if (change!=null)
          {
            foreach (var item in myItems)
            {
              var biv = item as BuildEventNodeValue;
              if (biv != null && biv.NodeValue.Project == change.Parent.Project)
              {
                itemsToRemove.Add(item);
                if (myLogger.IsTraceEnabled())
                {
                  myLogger.Trace("Delete event project {0} with text {1} and number {2}", change.Parent, biv.Text, biv.Number);
                }
              }
            }
            continue;
          }
          var addChildChange = bli as BuilderModelAddChildChange;
          if (addChildChange != null)
          {
            var buildEventNodeValue = CreateBuildEventNodeValue(addChildChange.Number, addChildChange.BuilderEvent, addChildChange.NodeValue, addChildChange.Project);
            itemsToAdd.Add(buildEventNodeValue);
            if (myLogger.IsTraceEnabled())
            {
              myLogger.Trace("For project {0} add build event {1}", addChildChange.NodeValue, buildEventNodeValue.Text);
            }
            continue;
          }
          var addProjChange = bli as AddProjectChange;
          if (addProjChange != null)
          {
            itemsToAdd.Add(addProjChange.NodeValue);
            continue;
          }
          var removeProjChange = bli as RemoveProjectChange;
          if (removeProjChange != null)
          {
            itemsToRemove.Add(removeProjChange.NodeValue);
            continue;
          }
          // Removes all solution-level event items and keeps project and build event items.
          if (bli is ClearSolutionEvents)
          {
            foreach (var it in myItems)
            {
              if (it is SolutionEventNodeValue)
              {
                itemsToRemove.Add(it);
              }
            }
            continue;
          }
          var newSolutionEvent = bli as NewSolutionEvent;
          if (newSolutionEvent != null)
          {
            itemsToAdd.Add(newSolutionEvent.Value);
            continue;
          }
          // Any change type not handled above fails the assertion.
          Assertion.Fail($"unknown change {bli.GetType()}");
        }
        // Removals run before additions, so a batch that clears and then re-adds the same kind of
        // item ends with the new items present.
        myItems.RemoveRange(itemsToRemove);
        myItems.AddRange(itemsToAdd);
      });
    }

    private BuildEventNodeValue CreateBuildEventNodeValue(int number,
      [NotNull] BuildEvent ev, [NotNull] ProjectBuildNodeValue nodeValue,
      [CanBeNull] IProject project)
    {
      // Example: an Error at (3,5)->(3,9) with code CS0103 reads Error path (3,5)->(3,9)  CS0103:
      // message, with two spaces before the code. With a blank code the text ends ) : message.
      var text = Lazy.Of(() => new RichText($"{ev.Kind} {ev.FilePath} ({ev.Line},{ev.Column})->({ev.EndLine},{ev.EndColumn}) {(string.IsNullOrWhiteSpace(ev.Code) ? "" : $" {ev.Code}")}: {ev.Message}"));
      // Every kind other than Error gets the warning icon.
      var icon = ev.Kind == BuildEventKind.Error ? CommonThemedIcons.Error.Id : CommonThemedIcons.Warning.Id;
      Lazy<TextRange> range;
      // A line of 0 means the event has no source location, so the item gets an invalid range and
      // no project file.
      if (ev.Line == 0)
      {
        return new BuildEventNodeValue(number, Lazy.Of(TextRange.InvalidRange), text, icon, null, mySolution, nodeValue);
      }
      // Resolves the reported path to a project file only when first needed. Absolute paths are
      // looked up directly, while relative ones are tried against the project's location and then
      // against the solution directory. The first match wins, and no match yields null.
      var lazyProjFile = Lazy.Of(() =>
      {
        var path = FileSystemDefinition.Parse(ev.FilePath);
        var projFiles = new FrugalLocalList<IProjectFile>();
        // Uses the project's own solution when a project is given, otherwise the solution this
        // manager was built with.
        var properSolution = project?.GetSolution() ?? mySolution;
        if (path.IsAbsolute)
        {
          projFiles.AddRange(properSolution.FindProjectItemsByLocation(path.AssertAbsolute().ToVirtualFileSystemPath()).OfType<IProjectFile>());
        }
        else
        {
          if (project != null)
          {
            projFiles.AddRange(properSolution.FindProjectItemsByLocation(path.MakeAbsoluteBasedOn(project.Location)).OfType<IProjectFile>());
          }
          projFiles.AddRange(properSolution.FindProjectItemsByLocation(path.MakeAbsoluteBasedOn(properSolution.SolutionDirectory)).OfType<IProjectFile>());
        }
        if (projFiles.IsEmpty)
        {
          return null;
        }
        return projFiles.First();
      }, true);
      // Computed on first use from the resolved file's document; with no file the range is
      // invalid.
      range = Lazy.Of(() =>
      {
        var file = lazyProjFile.Value;
        if (file == null)
        {
          return TextRange.InvalidRange;
        }
        var document = myDocumentManager.GetOrCreateDocument(file);
        return GetRange(ev, document).TextRange;
      });

      return new BuildEventNodeValue(number, range, text, icon, lazyProjFile, mySolution, nodeValue);
    }

    /// <summary>
    /// Converts the event's line and column to a document range, treating them as 1-based first.
    /// When the converted numbers are out of range it retries with the raw numbers, and if both
    /// attempts fail it returns an invalid range. A null or 0 end line gives an empty range at the
    /// start offset.
    /// </summary>
    private static DocumentRange GetRange(BuildEvent ev, IDocument document)
    {
      try
      {
        var ll = ev.Line ?? 0;
        var cc = ev.Column ?? 0;
        DocumentOffset rangeStart;
        try
        {
          rangeStart = GetOffsetByCoords(document, ll, cc, 1);
        }
        catch (ArgumentOutOfRangeException)
        {
          rangeStart = GetOffsetByCoords(document, ll, cc, 0);
        }
        var lle = ev.EndLine ?? 0;
        var cce = ev.EndColumn ?? 0;
        DocumentOffset rangeEnd;
        if (lle == 0)
        {
          rangeEnd = rangeStart;
        }
        else
        {
          try
          {
            rangeEnd = GetOffsetByCoords(document, lle, cce, 1);
          }
          catch (ArgumentOutOfRangeException)
          {
            rangeEnd = GetOffsetByCoords(document, lle, cce, 0);
          }
        }

        return new DocumentRange(rangeStart, rangeEnd);
      }
      catch (ArgumentOutOfRangeException)
      {
        return DocumentRange.InvalidRange;
      }
    }

    private static DocumentOffset GetOffsetByCoords(IDocument document, int lineNumber, int columnNumber, int shift)
    {
      return
        document.GetDocumentOffsetByCoords(new DocumentCoords(
          (Int32<DocLine>)(lineNumber - shift),
          (Int32<DocColumn>)(((columnNumber > 0) ? columnNumber : 1) - shift)));
    }
  }
}
