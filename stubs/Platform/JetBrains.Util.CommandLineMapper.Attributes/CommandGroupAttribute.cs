// Stand-in for the command-line mapper's command group: the first argument without a key names the command, one of the
// types by its CommandDefinition.
using System;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  public sealed class CommandGroupAttribute : OptionGroupAttribute
  {
    public CommandGroupAttribute(params Type[] types) : base("<command>", types)
    {
      IsRequired = true;
    }
  }
}
