// Stand-in for the command-line mapper's folder option: the path is taken from the startup folder; with MustExist the
// folder has to be there.
using System.IO;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  public sealed class DirectoryOptionAttribute : OptionAttribute
  {
    public DirectoryOptionAttribute(string key) : base(key)
    {
    }

    public bool MustExist { get; set; }

    internal override string ValueSyntax => "<dir>";

    internal override object Convert(string text)
    {
      var path = CLI.ResolvePath(text) ?? throw Invalid(text);
      if (MustExist && !Directory.Exists(path.FullPath))
        throw new CommandLineException($"Directory '{text}' given for {Name} does not exist");
      return path;
    }

    internal override string Format(object value) => ((FileSystemPath) value).Text;
  }
}
