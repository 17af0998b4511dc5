// Stand-in for the platform's text control shown as a WPF element: the element, its document, coordinates and caret.
using JetBrains.DocumentModel;

namespace JetBrains.TextControl
{
  public interface IWpfTextControl : ITextControl
  {
    System.Windows.UIElement Element { get; }

    IDocument Document { get; }

    ITextControlCoords Coords { get; }

    ITextControlCaret Caret { get; }
  }
}
