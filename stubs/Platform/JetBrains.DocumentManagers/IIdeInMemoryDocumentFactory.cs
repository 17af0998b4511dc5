// Stand-in for the IDE's factory of documents that live in memory only, with no file.
using JetBrains.DocumentModel;

namespace JetBrains.DocumentManagers
{
  public interface IIdeInMemoryDocumentFactory
  {
    IDocument CreateSimpleDocumentFromText(string text, string moniker);

    /// <summary>A document of the text, named by the moniker, while the lifetime lasts; the handler makes it writable for
    /// an edit.</summary>
    IDocument CreateIdeDocumentFromText(JetBrains.Lifetimes.Lifetime lifetime, string text, string moniker,
      System.Func<IDocument, ModificationCookie> ensureWritableHandler);
  }
}
