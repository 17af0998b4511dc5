// Stand-in for the command-line mapper's nested options: the field gets an object of its own type, always created and
// filled with that type's options, which are given on the same command line.
using System;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class SubOptionsAttribute : Attribute
  {
  }
}
