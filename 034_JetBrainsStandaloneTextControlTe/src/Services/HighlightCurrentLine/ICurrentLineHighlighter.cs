namespace JetBrains.Standalone.TextControl.TextControl.Services.HighlightCurrentLine
{
  /// <summary>A language's service that highlights the caret's line or not; written from its caller (the text control).</summary>
  public interface ICurrentLineHighlighter
  {
    bool HighlightCurrentLine { get; set; }
  }
}
