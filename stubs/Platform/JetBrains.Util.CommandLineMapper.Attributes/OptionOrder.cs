// Stand-in for the command-line mapper's named orders of options in help (OptionOrderAttribute): the normal place, or
// after all the others.
namespace JetBrains.Util.CommandLineMapper.Attributes
{
  public static class OptionOrder
  {
    public const int Normal = 0;

    public const int AfterAll = int.MaxValue;
  }
}
