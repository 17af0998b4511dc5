// Stand-in for the commercial code editor's provider of a document's tagger, which a language holds as a service.
namespace ActiproSoftware.Text.Tagging
{
  public interface ICodeDocumentTaggerProvider
  {
    ITagger<T> GetTagger<T>(ICodeDocument document) where T : ITag;
  }
}
