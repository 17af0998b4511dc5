// Stand-in for the platform's value of the row an asynchronous tree shows while a node's children are being built.
namespace JetBrains.MelbeTra.Feature.Services.Tree.Async
{
  public sealed class CalculatingNodeValue
  {
    public static readonly CalculatingNodeValue Instance = new CalculatingNodeValue();

    public override string ToString() => "Calculating...";
  }
}
