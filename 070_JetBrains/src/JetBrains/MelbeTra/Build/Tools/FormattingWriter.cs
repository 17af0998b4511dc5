using System.IO;

namespace JetBrains.MelbeTra.Build.Tools
{
  /// <summary>
  /// Writes lines through string.Format, also when no arguments are given, so a doubled brace in
  /// the format always comes out as a single one.
  /// </summary>
  public class FormattingWriter
  {
    private readonly TextWriter myWriter;

    public FormattingWriter(TextWriter writer)
    {
      myWriter = writer;
    }

    public void WriteLine(string format, params object[] args)
    {
      myWriter.WriteLine(string.Format(format, args));
    }
  }
}
