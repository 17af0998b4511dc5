// Stand-in for the platform's plain text control of a document, made by the text control manager for as long as the
// application runs.
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;

namespace JetBrains.TextControl
{
  public static class TextControlManagerSimpleEx
  {
    public static ITextControl CreateSimpleTextControl(this ITextControlManager manager, IDocument document) =>
      manager.CreateTextControl<ITextControl>(new CreateParams(Lifetime.Eternal, document, null));
  }
}
