// Stand-in for the platform's source of a tree grid's rows: a node's children (null: the top level), fetched in pages,
// and what tells of their changes.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace JetBrains.UI.Controls.TreeGrid.Revised
{
  public interface IChildrenProvider
  {
    int FetchCount(object node);

    IEnumerable<object> FetchChildren(object node, int index, int count);

    bool HasChildren(object node);

    /// <summary>-1 for a child not there.</summary>
    int IndexOf(object parent, object child);

    /// <summary>Null for a node that tells nothing.</summary>
    INotifyCollectionChanged GetChangeProvider(object node);
  }
}
