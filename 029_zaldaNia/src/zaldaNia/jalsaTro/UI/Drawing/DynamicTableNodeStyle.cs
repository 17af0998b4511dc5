using System.Reflection;
using zaldaNia.Canvas;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// An <see cref="INodeStyle"/> implementation that visualizes
  /// <see cref="ITable"/>s.
  /// </summary>
  /// <remarks>
  /// <para>
  /// This node style visualizes the instance provided by <see cref="AbstractTableNodeStyle.TableProvider"/>.
  /// </para>
  /// <para>
  /// This implementation uses <see cref="INode.Tag"/> to store the <see cref="ITable"/> visualized by this node style. Using the tag of each node, one can store different <see cref="ITable"/> instances per node.
  /// </para>
  /// </remarks>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class DynamicTableNodeStyle : AbstractTableNodeStyle
  {
    /// <summary>
    /// Gets the <see cref="ITableProvider"/> that can be used to look up the <see cref="ITable"/> for a given <see cref="INode"/>.
    /// </summary>
    /// <returns>The <see cref="NodeTagTableProvider"/> singleton instance.</returns>
    public override ITableProvider TableProvider
    {
      // All instances share one stateless provider, so the table lives only in each node's Tag.
      get { return NodeTagTableProvider.Instance; }
    }
  }

  /// <summary>
  /// A singleton <see cref="ITableProvider"/> that checks the <see cref="INode.Tag"/> property of the node instance for an instance of the interface <see cref="ITable"/>.
  /// </summary>
  public class NodeTagTableProvider : ITableProvider
  {

    /// <summary>
    /// Obtains the singleton instance of this class.
    /// </summary>
    public static readonly NodeTagTableProvider Instance = new NodeTagTableProvider();

    /// <summary>
    /// Returns the <see cref="ITable"/> instance for the node instance by checking the <see cref="INode.Tag"/> property.
    /// </summary>
    public ITable GetTable(INode node, ILookupSource context)
    {
      // Yields null when the tag is empty or holds something other than an ITable; the tag is
      // never changed by reading it.
      return node.Tag as ITable;
    }

    /// <summary>
    /// Sets the <see cref="ITable"/> instance for the node instance as its <see cref="INode.Tag"/> property.
    /// </summary>
    public bool SetTable(INode node, ITable table, ILookupSource context)
    {
      // Compares by reference; setting the same table again reports false and leaves the tag
      // alone.
      if (node.Tag != table)
      {
        // This overwrites whatever the tag held before, including non-table data. Passing null
        // clears the tag.
        node.Tag = table;
        return true;
      }
      return false;
    }
  }

}
