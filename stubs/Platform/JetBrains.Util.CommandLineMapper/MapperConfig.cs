// Stand-in for the command-line mapper's settings of a mapper: how its help is laid out, and whether arguments that no
// option takes are left aside instead of refused.
namespace JetBrains.Util.CommandLineMapper
{
  public sealed class MapperConfig
  {
    internal bool IgnoresExcessiveArguments { get; private set; }

    /// <summary>Help in the Unix style (--key=value), with the keys in a column of the width.</summary>
    public MapperConfig UnixStyleHelp(int keyColumnWidth)
    {
      return this;
    }

    public MapperConfig IgnoreExcessiveArguments()
    {
      IgnoresExcessiveArguments = true;
      return this;
    }
  }
}
