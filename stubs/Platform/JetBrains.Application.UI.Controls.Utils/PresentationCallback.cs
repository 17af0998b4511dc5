// Stand-in for the platform's callback of a presenter: the value presented into the item of the node.
using JetBrains.Application.UI.Controls.TreeView;

namespace JetBrains.Application.UI.Controls.Utils
{
  public delegate void PresentationCallback<TNode, TItem>(object value, TItem item, TNode node, PresentationState state);
}
