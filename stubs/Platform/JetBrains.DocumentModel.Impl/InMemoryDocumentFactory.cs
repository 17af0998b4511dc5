// Stand-in for the platform's maker of documents that live in memory only: a plain document of the text.
using System.Text;
using JetBrains.Application;

namespace JetBrains.DocumentModel.Impl
{
  [ShellComponent]
  public class InMemoryDocumentFactory : IInMemoryDocumentFactory
  {
    public IDocument CreateSimpleDocumentFromText(string text, string moniker, IDocumentOwner owner) =>
      new Document(text, Encoding.UTF8);
  }
}
