// Stand-in for the product's frame of a parsed stack trace: the method, and the file and line (from 1) where they are
// given.
namespace JetBrains.MelbeTra.Feature.Services.Debugger
{
  public sealed class StackTraceInfo
  {
    public StackTraceInfo(string method, string file, int? line)
    {
      Method = method;
      File = file;
      Line = line;
    }

    public string Method { get; }

    /// <summary>Null when the frame names no file.</summary>
    public string File { get; }

    public int? Line { get; }

    public override string ToString() => File == null ? Method : $"{Method} in {File}:{Line}";
  }
}
