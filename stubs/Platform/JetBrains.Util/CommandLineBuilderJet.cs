// Stand-in for the platform's command-line builder: switches and file names, each appended after a space, the file
// names and switch values quoted when they hold spaces or quotes.
using System.Text;

namespace JetBrains.Util
{
  public class CommandLineBuilderJet
  {
    private readonly StringBuilder myText = new StringBuilder();

    private CommandLineBuilderJet AppendRaw(string text)
    {
      if (myText.Length > 0)
        myText.Append(' ');
      myText.Append(text);
      return this;
    }

    public CommandLineBuilderJet AppendSwitch(string switchName) => AppendRaw(switchName);

    /// <summary>The switch with its value right after it (e.g. "/out:" and a path); nothing when the value is null.</summary>
    public CommandLineBuilderJet AppendSwitchIfNotNull(string switchName, string value) =>
      value == null ? this : AppendRaw(switchName + CommandLineUtil.QuoteIfNeeded(value));

    public CommandLineBuilderJet AppendSwitchIfNotNull(string switchName, FileSystemPath value) =>
      value == null ? this : AppendSwitchIfNotNull(switchName, value.FullPath);

    public CommandLineBuilderJet AppendFileName(FileSystemPath file) => AppendRaw(CommandLineUtil.QuoteIfNeeded(file.FullPath));

    public CommandLineBuilderJet AppendParameterWithQuoting(string parameter) => AppendRaw(CommandLineUtil.QuoteIfNeeded(parameter));

    public override string ToString() => myText.ToString();
  }
}
