// Stand-in for the command-line mapper's implicit group: no key chooses the type; the one whose options fit the command
// line is taken.
using System;
using System.Linq;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  public sealed class ImplicitGroupAttribute : OptionGroupAttribute
  {
    public ImplicitGroupAttribute(string name, params Type[] types) : base(name, types)
    {
    }

    public ImplicitGroupAttribute(string name, Type type, Type[] otherTypes) : base(name, new[] {type}.Concat(otherTypes).ToArray())
    {
    }
  }
}
