// Stand-in for the IDE's factory of documents that live in memory only, with no file.
using JetBrains.DocumentModel;

namespace JetBrains.DocumentManagers
{
  public interface IIdeInMemoryDocumentFactory
  {
    IDocument CreateSimpleDocumentFromText(string text, string moniker);
  }
}
