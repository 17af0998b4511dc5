// Stand-in for the platform's parameters of a text control to be made: the lifetime it lives in, its document and the
// frame of the window it is shown in, and whether it is read-only.
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;

namespace JetBrains.TextControl
{
  public class CreateTextControlParams<TTextControl> : ICreateTextControlParams where TTextControl : ITextControl
  {
    public CreateTextControlParams(OuterLifetime lifetime, IDocument document, WindowFrame frame)
    {
      Lifetime = lifetime.Lifetime;
      Document = document;
      Frame = frame;
    }

    public Lifetime Lifetime { get; }

    public IDocument Document { get; }

    public WindowFrame Frame { get; }

    /// <summary>Whether the text control's text may not be edited.</summary>
    public bool ReadOnly { get; set; }
  }
}
