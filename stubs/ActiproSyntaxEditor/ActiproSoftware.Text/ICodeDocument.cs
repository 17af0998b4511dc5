// Stand-in for the commercial code editor's document of code: its properties (where taggers and providers are kept) and
// its language; a document of text.
using ActiproSoftware.Text.Utility;

namespace ActiproSoftware.Text
{
  public interface ICodeDocument : ITextDocument
  {
    PropertyDictionary Properties { get; }

    ISyntaxLanguage Language { get; }
  }
}
