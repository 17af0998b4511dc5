// Stand-in for the platform's parameters of a text control to create: its lifetime, its document and its frame.
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;

namespace JetBrains.TextControl
{
  public class CreateParams
  {
    public CreateParams(Lifetime lifetime, IDocument document, WindowFrame frame)
    {
      Lifetime = lifetime;
      Document = document;
      Frame = frame;
    }

    /// <summary>The text control is disposed when it ends.</summary>
    public Lifetime Lifetime { get; }

    public IDocument Document { get; }

    public WindowFrame Frame { get; }
  }
}
