// Stand-in for the command-line mapper's usage example: options written back as a command line under a description,
// shown in help where the filter, if any, supports it.
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.Util.CommandLineMapper
{
  public sealed class UsageExample
  {
    public UsageExample(object options, string description, GlobalOptionFilterBaseAttribute filter = null)
    {
      Options = options;
      Description = description;
      Filter = filter;
    }

    public object Options { get; }

    public string Description { get; }

    public GlobalOptionFilterBaseAttribute Filter { get; }
  }
}
