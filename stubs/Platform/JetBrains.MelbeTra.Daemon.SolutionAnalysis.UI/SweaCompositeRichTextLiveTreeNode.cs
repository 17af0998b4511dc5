// Stand-in for the product's node of the errors view's tree that groups other nodes (e.g. a file's issues).
using JetBrains.Application.UI.TreeModels;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI
{
  public class SweaCompositeRichTextLiveTreeNode : SweaRichTextLiveTreeNode
  {
    public SweaCompositeRichTextLiveTreeNode(TreeModelNode parent, object dataValue) : base(parent, dataValue)
    {
    }
  }
}
