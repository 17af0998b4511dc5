// Stand-in for the platform's maker of documents that live in memory only, with no file behind them.
namespace JetBrains.DocumentModel.Impl
{
  public interface IInMemoryDocumentFactory
  {
    /// <summary>A document of the text, known by the moniker; the owner may be null.</summary>
    IDocument CreateSimpleDocumentFromText(string text, string moniker, IDocumentOwner owner);
  }
}
