// Stand-in for the platform's node of a live tree model, of the kind of its nodes: the model it belongs to.
using JetBrains.Application.UI.TreeModels;

namespace JetBrains.Application.UI.TreeModels.New
{
  public abstract class LiveTreeNode<TNode> : TreeModelNode
  {
    protected LiveTreeNode(LiveTreeGroupModel<object> model, object dataValue) : base(null, dataValue)
    {
      Model = model;
    }

    public LiveTreeGroupModel<object> Model { get; }
  }
}
