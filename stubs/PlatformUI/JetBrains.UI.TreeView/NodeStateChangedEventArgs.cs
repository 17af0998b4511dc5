// Stand-in for the platform's arguments of a change of a checked tree view's node: the model node and its new state.
using System.Windows.Forms;

namespace JetBrains.UI.TreeView
{
  public class NodeStateChangedEventArgs : System.EventArgs
  {
    public NodeStateChangedEventArgs(JetBrains.Application.UI.TreeModels.TreeModelNode modelNode, CheckState state)
    {
      ModelNode = modelNode;
      State = state;
    }

    public JetBrains.Application.UI.TreeModels.TreeModelNode ModelNode { get; }

    public CheckState State { get; }
  }
}
