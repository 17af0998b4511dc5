// Stand-in for the command-line mapper's file option: the path is taken from the startup folder; with MustExist the
// file has to be there.
using System.IO;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  public sealed class FileOptionAttribute : OptionAttribute
  {
    public FileOptionAttribute(string key) : base(key)
    {
    }

    public FileOptionAttribute(int index, string symbolicName) : base(index, symbolicName)
    {
    }

    public bool MustExist { get; set; }

    internal override string ValueSyntax => "<file>";

    internal override object Convert(string text)
    {
      var path = CLI.ResolvePath(text) ?? throw Invalid(text);
      if (MustExist && !File.Exists(path.FullPath))
        throw new CommandLineException($"File '{text}' given for {Name} does not exist");
      return path;
    }

    internal override string Format(object value) => ((FileSystemPath) value).Text;
  }
}
