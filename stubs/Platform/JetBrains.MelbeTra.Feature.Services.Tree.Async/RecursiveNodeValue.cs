// Stand-in for the platform's value of an asynchronous tree's node that repeats one above it: the value repeated.
namespace JetBrains.MelbeTra.Feature.Services.Tree.Async
{
  public sealed class RecursiveNodeValue
  {
    public RecursiveNodeValue(object dataValue)
    {
      DataValue = dataValue;
    }

    public object DataValue { get; }
  }
}
