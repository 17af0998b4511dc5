// Stand-in for the platform's text read from a file: the text and the encoding it was read in.
using System.Text;

namespace JetBrains.Util
{
  public struct ReadTextResult
  {
    public ReadTextResult(string text, Encoding encoding)
    {
      Text = text;
      Encoding = encoding;
    }

    public string Text { get; }

    public Encoding Encoding { get; }
  }
}
