// Stand-in for the platform's node of a live tree model: its item, until it is disposed with it.
namespace JetBrains.Application.UI.TreeModels.New
{
  public class LiveTreeModelNode : ITreeModelNode
  {
    public LiveTreeModelNode(object dataValue)
    {
      DataValue = dataValue;
    }

    public object DataValue { get; }

    public bool IsDisposed { get; set; }

    /// <summary>The node is a root without children: the model's nodes are its items'.</summary>
    public ITreeModelNode Parent => null;

    public System.Collections.Generic.IEnumerable<ITreeModelNode> Children => new ITreeModelNode[0];

    public System.Collections.Generic.IEnumerable<ITreeModelNode> ChildrenRaw => Children;

    /// <summary>The order of the node's item among the model's items.</summary>
    public int Index { get; set; }
  }
}
