// Stand-in for the platform's parameters of a WinForms text control: its document and frame (it lives as long as the
// frame), the syntax highlighting and colour scheme of its text, whether its text may be edited and whether it takes
// the theme's colours.
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DocumentModel;

namespace JetBrains.TextControl
{
  public class CreateWinFormsTextControlParams : CreateParams
  {
    public CreateWinFormsTextControlParams(IDocument document, WindowFrame frame, ISyntaxHighlighting syntaxHighlighting,
      ITextControlScheme scheme) : base(frame.Lifetime, document, frame)
    {
      SyntaxHighlighting = syntaxHighlighting;
      Scheme = scheme;
    }

    public ISyntaxHighlighting SyntaxHighlighting { get; }

    public ITextControlScheme Scheme { get; }

    public bool ReadOnly { get; set; }

    public bool DoNotTheme { get; set; }
  }
}
