// Stand-in for the protocol framework's empty value (the newer namespace), for signals and calls that carry nothing.
namespace JetBrains.Core
{
  public sealed class Unit
  {
    public static readonly Unit Instance = new Unit();

    public override string ToString() => "()";
  }
}
