// Stand-in for the platform's node of a tree model; the node's content is its data value.
namespace JetBrains.TreeModels
{
  public class TreeModelNode
  {
    public TreeModelNode(object dataValue)
    {
      DataValue = dataValue;
    }

    public object DataValue { get; }
  }
}
