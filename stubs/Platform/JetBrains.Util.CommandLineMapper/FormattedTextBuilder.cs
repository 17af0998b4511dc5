// Stand-in for the command-line mapper's builder of help text.
using System.Text;

namespace JetBrains.Util.CommandLineMapper
{
  public sealed class FormattedTextBuilder
  {
    private readonly StringBuilder myText = new StringBuilder();

    /// <summary>Text for the reader, in the language of the program.</summary>
    public FormattedTextBuilder LocalizedText(string text) => Text(text);

    public FormattedTextBuilder Text(string text)
    {
      myText.Append(text);
      return this;
    }

    /// <summary>Ends the current line, if anything stands on it.</summary>
    public FormattedTextBuilder Break() => myText.Length == 0 || myText[myText.Length - 1] == '\n' ? this : NewLine();

    public FormattedTextBuilder NewLine()
    {
      myText.Append('\n');
      return this;
    }

    public override string ToString() => myText.ToString();
  }
}
