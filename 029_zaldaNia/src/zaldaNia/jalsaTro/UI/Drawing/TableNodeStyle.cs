using System;
using System.ComponentModel;
using System.Reflection;
using zaldaNia.Canvas;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// An <see cref="INodeStyle"/> implementation that visualizes
  /// <see cref="ITable"/>s.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class TableNodeStyle : AbstractTableNodeStyle
  {
    /// <summary>
    /// Underlying table of this node.
    /// </summary>
    private ITable table;

    /// <summary>
    /// Created per instance and rebuilt in Clone, so each style copy answers with its own table
    /// rather than the table of the style it was copied from.
    /// </summary>
    private TableProviderAdapter tableProviderImpl;

    /// <summary>
    /// Initializes a new instance of the <see cref="TableNodeStyle"/> class.
    /// </summary>
    public TableNodeStyle() : this(new DefaultTable()) {}

    /// <summary>
    /// Initializes a new instance of the <see cref="TableNodeStyle"/> class.
    /// </summary>
    /// <param name="table">The table which gets visualized by this style.</param>
    public TableNodeStyle(ITable table)
    {
      this.table = table;
      // Passing this style, not the table, lets the adapter see later assignments to Table without
      // being replaced.
      this.tableProviderImpl = new TableProviderAdapter(this);
    }

    /// <summary>
    /// Gets or sets the <see cref="ITable"/> that represents this node.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [NotNull]
    public ITable Table
    {
      get { return table; }
      set
      {
        // Assigning the same instance again does nothing and raises no change notification.
        if (table != value)
        {
          if (value == null) throw new ArgumentNullException("value");
          table = value;
          // The field is assigned before the event is raised, so handlers already read the new
          // table through Table.
          OnPropertyChanged(new PropertyChangedEventArgs("Table"));
        }
        table = value;
      }
    }

    /// <summary>
    /// Gets an <see cref="ITableProvider"/> that returns this instance's <see cref="Table"/>.
    /// </summary>
    /// <value>The table provider impl.</value>
    public override ITableProvider TableProvider
    {
      get { return tableProviderImpl; }
    }

    /// <summary>
    /// Creates a copy of this <see cref="TableNodeStyle"/>.
    /// </summary>
    public override object Clone()
    {
      // The shallow copy from the base still shares the adapter and the table with the original;
      // the following steps replace both.
      TableNodeStyle result = (TableNodeStyle)base.Clone();
      // Without a new adapter the copy would keep reporting the original style's table.
      result.tableProviderImpl = new TableProviderAdapter(result);
      result.BackgroundStyle = CloneBackgroundStyle(BackgroundStyle);
      result.table = CloneTable(table);
      return result;
    }

    /// <summary>
    /// Clones the given style.
    /// </summary>
    /// <param name="nodeStyle">Style to clone.</param>
    /// <returns>Cloned instance.</returns>
    protected virtual INodeStyle CloneBackgroundStyle(INodeStyle nodeStyle)
    {
      // Returns the same instance, so the original and the copy share one background style unless
      // a subclass overrides this.
      return nodeStyle;
    }

    /// <summary>
    /// Clones the given table.
    /// </summary>
    /// <param name="originalTable">Original table.</param>
    /// <returns>Cloned table.</returns>
    protected virtual ITable CloneTable(ITable originalTable)
    {
      // A table that is not ICloneable is shared between the original and the copy, so changing it
      // affects both styles.
      return
        originalTable is ICloneable
          ? (ITable) ((ICloneable) originalTable).Clone()
          : originalTable;
    }

    /// <summary>
    /// Internal <see cref="ITableProvider"/> for this style instance.
    /// </summary>
    private class TableProviderAdapter : ITableProvider
    {
      private readonly TableNodeStyle tableNodeStyle;

      /// <summary>
      /// Initializes a new instance of the <see cref="TableProviderAdapter"/> class.
      /// </summary>
      /// <param name="tableNodeStyle">The context.</param>
      public TableProviderAdapter(TableNodeStyle tableNodeStyle)
      {
        this.tableNodeStyle = tableNodeStyle;
      }

      /// <summary>
      /// Returns the <see cref="ITable"/> for the given <see cref="INode"/>.
      /// In this implementation, all nodes get the same instance, the table of the style.
      /// </summary>
      /// <param name="node">The node.</param>
      /// <param name="context">Additional context for the table lookup.</param>
      /// <returns>The table to use for <paramref name="node"/>.</returns>
      public ITable GetTable(INode node, ILookupSource context)
      {
        // Every node drawn with this style gets the same table, whatever node or context is passed
        // in.
        return tableNodeStyle.Table;
      }

      /// <summary>
      /// Sets the <see cref="ITable"/> for the given node.
      /// In this implementation, the table of the style is replaced, which affects
      /// all nodes that use this style instance.
      /// </summary>
      /// <param name="node">The node.</param>
      /// <param name="table">The table for the node.</param>
      /// <param name="context">Additional context for the table lookup.</param>
      /// <returns><c>true</c> if the table has been changed.</returns>
      public bool SetTable(INode node, ITable table, ILookupSource context)
      {
        if (tableNodeStyle.Table != table)
        {
          // Goes through the Table setter, so a null table throws ArgumentNullException there, and
          // the change applies to every node using this style.
          tableNodeStyle.Table = table;
          return true;
        }
        else return false;
      }
    }
  }
}
