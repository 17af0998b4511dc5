// Stand-in for the protocol framework's one-line pretty printer: line breaks become spaces.
namespace JetBrains.Platform.RdFramework.Util
{
  public class SingleLinePrettyPrinter : PrettyPrinter
  {
    public override void Println() => Print(" ");
  }
}
