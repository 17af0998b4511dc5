// Stand-in for the platform's document implementation: its text, encoding, stamp and user data. An edit made on the
// document (inserted, replaced or deleted text) is an internal change: it is checked, then applied (a derived document
// may hand it to its store instead, which applies it back as an external change); an external change is applied to the
// text at once. Each applied change is told to the BeforeDocumentChanged handlers, takes its stamp and is told to the
// DocumentChanged handlers.
using System;
using System.Collections.Generic;
using System.Text;
using JetBrains.Application.Changes;
using JetBrains.DataFlow;
using JetBrains.Text;
using JetBrains.Util;
using JetBrains.Util.dataStructures.TypedIntrinsics;

namespace JetBrains.DocumentModel.Impl
{
  public abstract class DocumentBase : IDocument
  {
    private readonly object myLock = new object();
    private readonly Dictionary<object, object> myData = new Dictionary<object, object>();
    private StringBuilder myText;

    protected DocumentBase(string text)
    {
      myText = new StringBuilder(text ?? "");
      LastModificationStamp = TimeStamp.NextValue;
    }

    public IBuffer Buffer => new StringBuffer(GetText());

    public Encoding Encoding { get; set; }

    public ModificationStamp LastModificationStamp { get; set; }

    /// <summary>The range of the whole text.</summary>
    public TextRange DocumentRange => new TextRange(0, GetTextLength());

    /// <summary>What the document is named by (its file, say).</summary>
    public virtual string Moniker => GetType().Name;

    public virtual bool ContainsReadOnlyRegions() => false;

    public event DocumentChangedEventHandler DocumentChanged;

    /// <summary>Told of each change before it is applied to the text.</summary>
    public event DocumentChangedEventHandler BeforeDocumentChanged;

    public virtual string GetText()
    {
      lock (myLock)
        return myText.ToString();
    }

    public virtual string GetText(TextRange range)
    {
      lock (myLock)
        return myText.ToString(range.StartOffset, range.Length);
    }

    public virtual int GetTextLength()
    {
      lock (myLock)
        return myText.Length;
    }

    public virtual string GetLineText(Int32<DocLine> line)
    {
      var start = this.GetLineStartOffset(line);
      return GetText(new TextRange(start, this.GetLineEndOffsetNoLineBreak(line)));
    }

    public void SetText(string text) => ReplaceText(new TextRange(0, GetTextLength()), text);

    public void InsertText(int offset, string text) => ReplaceText(new TextRange(offset, offset), text);

    public void DeleteText(TextRange range) => ReplaceText(range, "");

    public void ReplaceText(TextRange range, string text) =>
      HandleInternalDocumentChange(new DocumentChange(this, range.StartOffset, range.Length, text, LastModificationStamp), TimeStamp.NextValue);

    /// <summary>An edit made on the document: checked, then applied.</summary>
    public void HandleInternalDocumentChange(DocumentChange change, ModificationStamp timestamp)
    {
      AssertOnDocumentModification();
      ApplyInternalDocumentChange(change, timestamp);
    }

    /// <summary>Applies the edit to the text; a document kept in a store hands it there instead.</summary>
    protected virtual void ApplyInternalDocumentChange(DocumentChange change, ModificationStamp timestamp) => HandleExternalChange(change, timestamp);

    /// <summary>A change that the document's store made: applied to the text at once.</summary>
    public virtual void HandleExternalChange(DocumentChange change, ModificationStamp timestamp)
    {
      BeforeDocumentChanged?.Invoke(this, new EventArgs<DocumentChange>(change));
      lock (myLock)
      {
        ApplyDocumentChangeToTheOwnTextBuffer(change);
        LastModificationStamp = timestamp;
      }
      DocumentChanged?.Invoke(this, new EventArgs<DocumentChange>(change));
    }

    /// <summary>A change that the document's store made, with a new stamp.</summary>
    public void HandleExternalChange(DocumentChange change) => HandleExternalChange(change, TimeStamp.NextValue);

    /// <summary>Applies the change to the document's text alone: the stamp stays, no handler is told.</summary>
    protected void ApplyDocumentChangeToTheOwnTextBuffer(DocumentChange change)
    {
      lock (myLock)
      {
        myText.Remove(change.StartOffset, change.OldLength);
        myText.Insert(change.StartOffset, change.NewText ?? "");
      }
    }

    /// <summary>Checks that the document may be changed now; the stand-in's documents always may.</summary>
    protected virtual void AssertOnDocumentModification()
    {
    }

    /// <summary>Runs the action, in which the store's callbacks of the document's changes are expected.</summary>
    public void ExpectCallbacksFromUnderlyingStore(Action action) => action();

    /// <summary>The store's callbacks of the document's changes are expected while the lifetime lasts; the stand-in's
    /// documents take them at any time.</summary>
    public void ExpectCallbacksFromUnderlyingStore(JetBrains.Lifetimes.Lifetime lifetime)
    {
    }

    public T GetData<T>(Key<T> key) where T : class
    {
      lock (myData)
        return myData.TryGetValue(key, out var value) ? (T) value : null;
    }

    public void PutData<T>(Key<T> key, T value) where T : class
    {
      lock (myData)
        if (value == null)
          myData.Remove(key);
        else
          myData[key] = value;
    }
  }
}
