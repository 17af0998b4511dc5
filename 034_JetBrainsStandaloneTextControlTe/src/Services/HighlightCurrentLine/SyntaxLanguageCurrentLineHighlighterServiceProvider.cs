using ActiproSoftware.Text;
using JetBrains.Application;
using JetBrains.Standalone.TextControl.TextControl.Services.Syntax;

namespace JetBrains.Standalone.TextControl.TextControl.Services.HighlightCurrentLine
{
  /// <summary>
  /// Gives each syntax language its highlighter of the caret's line, on at first (the editor draws the line while it is on).
  /// </summary>
  [ShellComponent]
  public class SyntaxLanguageCurrentLineHighlighterServiceProvider : ISyntaxLanguageServiceProvider
  {
    public void RegisterServices(ISyntaxLanguage syntaxLanguage)
    {
      syntaxLanguage.RegisterService<ICurrentLineHighlighter>(new CurrentLineHighlighter());
    }

    private sealed class CurrentLineHighlighter : ICurrentLineHighlighter
    {
      public bool HighlightCurrentLine { get; set; } = true;
    }
  }
}
