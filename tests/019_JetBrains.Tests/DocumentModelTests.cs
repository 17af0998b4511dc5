using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JetBrains.Application.Changes;
using JetBrains.Application.CommandProcessing;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey;
using JetBrains.Platform.VisualStudio.Protocol.Backend.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel;
using JetBrains.Rd.Impl;
using JetBrains.Rd.Reflection;
using JetBrains.Threading;
using JetBrains.Util;
using NUnit.Framework;

namespace VisualStudioBackend.Tests
{
  [TestFixture]
  public class DocumentModelTests
  {
    /// <summary>
    /// The backend makes a document that the IDE shows in a text buffer of its own; the IDE attaches the buffer. A
    /// command of the backend edits the document: the edit goes to the IDE's buffer inside one undo unit of the
    /// command, and comes back to the document from the buffer. The IDE undoes the unit: the document follows.
    /// </summary>
    [Test]
    public void TheBackendsEditGoesThroughTheIdesBufferAndIsUndoneThere()
    {
      using (var ends = new ShellEnds())
      {
        var ide = new Ide(ends);
        var shell = BackendShell.Create(ends);
        var documentLifetime = new LifetimeDefinition();
        var document = (VsDocumentWhidbey) shell.Get<VsInMemoryDocumentFactoryWhidbey>()
          .CreateIdeDocumentFromText(documentLifetime.Lifetime, "class A {}", "A.cs", _ => new ModificationCookie(EnsureWritableResult.SUCCESS));
        ShellEnds.WaitFor(() => ide.Texts.Count == 1, "the IDE made no buffer for the document");
        var id = ide.Texts.Keys.Single();
        Assert.That(ide.Buffers.Monikers[id], Is.EqualTo("A.cs"));

        ide.Documents.RegisterAttachToVsTextBuffer(id, false);
        var attached = ide.Documents.SetDocumentOperationHandlerAsync(id, DocumentOperationHandlerType.VisualStudio, true);
        JetDispatcher.Run(() => !attached.IsCompleted, ShellEnds.Timeout);
        Assert.That(ide.Documents.GetDocumentOperationHandlerType(id), Is.EqualTo(DocumentOperationHandlerType.VisualStudio));

        shell.Get<VsUndoContextBackend>().CommandProcessor.WithCommand("Declare field", () => document.InsertText(9, " int x; "));
        ShellEnds.WaitFor(() => document.GetText() == "class A { int x; }", "the edit did not come back from the IDE's buffer");
        Assert.That(ide.Text(id), Is.EqualTo("class A { int x; }"));
        Assert.That(ide.Closed.Select(unit => unit.Name), Is.EqualTo(new[] {"Declare field"}));

        ide.UndoLast();
        ShellEnds.WaitFor(() => document.GetText() == "class A {}", "the undo did not reach the document");
        documentLifetime.Terminate();
      }
    }

    /// <summary>The IDE's side of the document model: its text buffers and its undo stack, with the interop of each.</summary>
    private sealed class Ide
    {
      private readonly IVSDOHFrontToBack myBackend;
      private readonly Dictionary<int, Unit> myOpen = new Dictionary<int, Unit>();
      private Task myStream = Task.CompletedTask;
      private long myStamp;
      private int myLastUnit;
      public readonly Dictionary<RunningDocumentId, StringBuilder> Texts = new Dictionary<RunningDocumentId, StringBuilder>();
      public readonly List<Unit> Closed = new List<Unit>();
      public readonly IVsDocumentWhidbeyFrontToBack Documents;
      public readonly IdeBuffers Buffers;

      public Ide(ShellEnds ends)
      {
        myBackend = ends.Frontend.ActivateBindProxy<IVSDOHFrontToBack>(ends.Lifetime);
        Buffers = new IdeBuffers(this);
        ends.Frontend.InitBind(Buffers, ends.Lifetime);
        ends.Frontend.InitBind(new IdeUndoStack(this), ends.Lifetime);
        ends.Frontend.InitBind(new IdeDocuments(this), ends.Lifetime);
        ends.Frontend.InitBind(new IdeReadOnlyRegions(), ends.Lifetime);
        Documents = ends.Frontend.ActivateBindProxy<IVsDocumentWhidbeyFrontToBack>(ends.Lifetime);
      }

      public string Text(RunningDocumentId documentId)
      {
        lock (Texts)
          return Texts[documentId].ToString();
      }

      /// <summary>An edit of a buffer: noted in the open undo unit when no command of the IDE's own makes it, and
      /// streamed to the backend, in order, after the call that made it.</summary>
      public void Replace(RunningDocumentId documentId, int start, int length, string text, string command)
      {
        lock (Texts)
        {
          var old = Texts[documentId].ToString(start, length);
          Texts[documentId].Remove(start, length).Insert(start, text);
          if (command == null)
            lock (myOpen)
              (myOpen.Values.LastOrDefault() ?? throw new InvalidOperationException("An edit outside of an undo unit")).Edits.Add((documentId, start, old, text));
          var stamp = new ModificationStamp(++myStamp);
          myStream = myStream.ContinueWith(_ =>
            myBackend.InvokeOnChangeStreamText(documentId, start, length, text, TextModificationSide.NotSpecified, stamp, command ?? "Edit"));
        }
      }

      public int Open(string name)
      {
        lock (myOpen)
        {
          myOpen[++myLastUnit] = new Unit(name);
          return myLastUnit;
        }
      }

      public void Close(int unitId)
      {
        lock (myOpen)
        {
          Closed.Add(myOpen[unitId]);
          myOpen.Remove(unitId);
        }
      }

      /// <summary>The edits of the last unit, undone last first.</summary>
      public void UndoLast()
      {
        var unit = Closed.Last();
        Closed.Remove(unit);
        foreach (var (documentId, start, oldText, newText) in Enumerable.Reverse(unit.Edits))
          Replace(documentId, start, newText.Length, oldText, "Undo");
      }

      public sealed class Unit
      {
        public Unit(string name) => Name = name;

        public string Name { get; }

        public List<(RunningDocumentId, int, string, string)> Edits { get; } = new List<(RunningDocumentId, int, string, string)>();
      }
    }

    /// <summary>The IDE's text buffers as the backend reaches them.</summary>
    private sealed class IdeBuffers : RdExtReflectionBindableBase, IVSDOHBackToFront
    {
      private readonly Ide myIde;

      public IdeBuffers(Ide ide) => myIde = ide;

      public RdMap<RunningDocumentId, string> Monikers { get; }

      public void ClearPendingStreamChanges(RunningDocumentId documentId)
      {
      }

      public Tuple<string, Encoding> GetText(RunningDocumentId documentId) => Tuple.Create(myIde.Text(documentId), (Encoding) null);

      public bool ContainsReadOnlyRegions(RunningDocumentId documentId) => false;

      public void ReplaceText(RunningDocumentId documentId, TextRange changeOldExtent, string changeNewText) =>
        myIde.Replace(documentId, changeOldExtent.StartOffset, changeOldExtent.Length, changeNewText, null);
    }

    /// <summary>The IDE's undo stack as the backend reaches it: a unit for each that the backend opens.</summary>
    private sealed class IdeUndoStack : RdExtReflectionBindableBase, IUndoManagerBackToFrontInterop
    {
      private readonly Ide myIde;

      public IdeUndoStack(Ide ide) => myIde = ide;

      public int UsingGlobalUndoUnit(string changeName) => myIde.Open(changeName);

      public int UsingUndoUnit(RunningDocumentId documentId, string changeName) => myIde.Open(changeName);

      public void TerminateChangeUnit(int changeUnitId) => myIde.Close(changeUnitId);

      public bool IsBlocked(RunningDocumentId documentId) => false;

      public Task OnExecuteUndoableAction(IUndoableActionRecord actionRecord) => Task.CompletedTask;
    }

    /// <summary>The IDE's documents: a buffer made for the backend's document of a text.</summary>
    private sealed class IdeDocuments : RdExtReflectionBindableBase, IVsDocumentWhidbeyBackToFront
    {
      private readonly Ide myIde;

      public IdeDocuments(Ide ide) => myIde = ide;

      public void TerminateVsdohLifetime(RunningDocumentId documentId)
      {
      }

      public bool IsInSyncWithVs(RunningDocumentId documentId, int textLength) => myIde.Text(documentId).Length == textLength;

      public Task CreateAndAttachTextBufferForTheDocumentFromTextAsync(RunningDocumentId documentId, string moniker, string text)
      {
        myIde.Buffers.Monikers[documentId] = moniker;
        lock (myIde.Texts)
          myIde.Texts[documentId] = new StringBuilder(text);
        return Task.CompletedTask;
      }

      public Task ReleaseDocumentFromTextAsync(RunningDocumentId documentId) => Task.CompletedTask;
    }

    /// <summary>The IDE's read-only regions of documents: none.</summary>
    private sealed class IdeReadOnlyRegions : RdExtReflectionBindableBase, IVsDocumentReadOnlyRegions
    {
      public void MakeReadonly(RunningDocumentId documentId, TextRange range)
      {
      }

      public void MakeWritable(RunningDocumentId documentId, TextRange range)
      {
      }
    }
  }
}
