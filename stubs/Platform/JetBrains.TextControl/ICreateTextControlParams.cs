// Stand-in for the platform's parameters of a text control to be made, as the text control reads them: its document,
// the frame of its window and whether it is read-only.
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DocumentModel;

namespace JetBrains.TextControl
{
  public interface ICreateTextControlParams
  {
    IDocument Document { get; }

    WindowFrame Frame { get; }

    bool ReadOnly { get; }
  }
}
