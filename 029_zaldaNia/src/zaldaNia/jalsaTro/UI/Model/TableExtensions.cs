#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.Support.Extensions;
using zaldaNia.Support;

#endregion

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Extensions methods for the <see cref="ITable"/> interface.
  /// </summary>
  public static class TableExtensions {
    /// <summary>
    /// Adds a default label to a certain item of the table. The default label style of the column / row is used to attach the label. Additionally,
    /// the preferred size of the label is updated if the renderer reports a different size.
    /// </summary>
    /// <param name="table">the table to add the label to.</param>
    /// <param name="item">The item (row / column) to add the label to.</param>
    /// <param name="parameter">The parameter.</param>
    /// <param name="style">The style.</param>
    /// <param name="text">The text.</param>
    /// <returns></returns>
    #region JalsaTroExtension
    [NotNull]
    public static ILabel AddLabel([NotNull] this ITable table,
			 [NotNull] IStripe item,
			 [NotNull] ILabelModelParameter parameter,
			 [NotNull] ILabelStyle style,
             [NotNull] string text)
    {
      // The first size is measured with a temporary label. After the label is added, the renderer
      // measures it again and the preferred size is only changed if the two results differ.
      SizeD prefsize = GetLabelPreferredSize(table, item, style, parameter, text, null);
      ILabel result = table.AddLabel(item, parameter, style, text, prefsize, null);
      SizeD actualsize = result.Style.Renderer.GetPreferredSize(result, result.Style);
      if (actualsize != prefsize) {
        table.SetLabelPreferredSize(result, actualsize);
      }
      return result;
    }

    [NotNull]
    public static ILabel AddLabel([NotNull] this ITable table, [NotNull] IStripe item, [NotNull] ILabelModelParameter parameter, [NotNull] ILabelStyle style, [NotNull] string text, SizeD preferredSize)
    {
      return table.AddLabel(item, parameter, style, text, preferredSize, null);
    }

    [NotNull]
    public static ILabel AddLabel([NotNull] this ITable table,
			 [NotNull] IStripe item,
			 [NotNull] ILabelModelParameter parameter,
			 [NotNull] ILabelStyle style,
             [NotNull] string text,
              object tag)
    {
      return table.AddLabel(item, parameter, style, text, GetLabelPreferredSize(table, item, style, parameter, text, tag), tag);
    }

    [NotNull]
    public static ILabel AddLabel([NotNull] this ITable table,
             [NotNull] IStripe item, [NotNull] ILabelModelParameter parameter, [NotNull] string text)
    {
      return AddLabel(
        table,
        item,
        parameter,
        GetDefaultLabelStyle(
          table,
          item),
        text);
    }

    [NotNull]
    public static ILabelStyle GetDefaultLabelStyle([NotNull] this ITable table, [NotNull]IStripe item) {
        return item is IRow
            ? table.RowDefaults.Labels.CreateLabelStyle(item)
            : item is IColumn ? table.ColumnDefaults.Labels.CreateLabelStyle(item) : ServiceRegistry.GetDefault().GetLabelStyleFactory().Invoke();
    }

    [NotNull]
    public static ILabelModelParameter GetDefaultLabelModelParameter([NotNull] this ITable table, [NotNull]IStripe item) {
        return item is IColumn
            ? table.ColumnDefaults.Labels.CreateLabelModelParameter(item)
            : item is IRow ? table.RowDefaults.Labels.CreateLabelModelParameter(item) : new InteriorLabelModel().CreateParameter2();
    }

    [NotNull]
    public static ILabel AddLabel([NotNull] this ITable table, [NotNull] IStripe item, [NotNull] string text)
    {
      return AddLabel(table, item, GetDefaultLabelModelParameter(table, item), GetDefaultLabelStyle(table, item), text);
    }

    [NotNull]
    public static ILabel AddLabel([NotNull] this ITable table, [NotNull]IStripe item, [NotNull]string text, [CanBeNull]object tag)
    {
      return AddLabel(table, item, GetDefaultLabelModelParameter(table, item), GetDefaultLabelStyle(table, item), text, tag);
    }

    public static SizeD GetLabelPreferredSize([NotNull]this ITable table, [NotNull]IStripe item, [NotNull]ILabelStyle labelStyle,
                                    [NotNull]ILabelModelParameter labelModelParameter, [NotNull]string text, [CanBeNull]Object tag) {
      TextLabel dl = new TextLabel(labelModelParameter, text) { Owner = item, Tag = tag, Style = labelStyle, PreferredSize = new SizeD(10, 10)};
      return labelStyle.Renderer.GetPreferredSize(dl, labelStyle);
    }
    #endregion
    #region Row-related methods

    /// <summary>
    /// Adds a new row below the specified one.
    /// <p>
    /// If <code>owner</code> is the root row, the new row is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner row.</param>
    /// <returns>The new row.</returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, [NotNull] IRow owner) {
      return table.AddRow(owner, Enumerable.Count(owner.Rows), table.RowDefaults.Size, table.RowDefaults.MinimumSize, table.RowDefaults.Insets, table.RowDefaults.CreateStyle(), null);
    }

    /// <summary>
    /// Adds a new row below the specified one.
    /// <p>
    /// If <code>owner</code> is the root row, the new row is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner row.</param>
    /// <param name="size">The desired size of this row.</param>
    /// <returns>The new row.</returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, [NotNull] IRow owner, double size) {
      return table.AddRow(owner, Enumerable.Count(owner.Rows), size, table.RowDefaults.MinimumSize, table.RowDefaults.Insets, table.RowDefaults.CreateStyle(), null);
    }

    /// <summary>
    /// Adds a new row below the specified one.
    /// <p>
    /// If <code>owner</code> is the root row, the new row is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner row.</param>
    /// <param name="size">The desired size of this row.</param>
    /// <param name="index">the index in the list of children of the new row, in the range of <code>0</code> to the number of children of the owner (both inclusive)</param>
    /// <returns>The new row.</returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, [NotNull] IRow owner, int index, double size) {
      return table.AddRow(owner, index, size, table.RowDefaults.MinimumSize, table.RowDefaults.Insets, table.RowDefaults.CreateStyle(), null);
    }

    /// <summary>
    /// Adds a new row below the specified one.
    /// <p>
    /// If <code>owner</code> is the root row, the new row is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner row.</param>
    /// <param name="style">The style of the new row.</param>
    /// <returns>The new row.</returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, [NotNull] IRow owner, [NotNull] INodeStyle style) {
      return table.AddRow(owner, Enumerable.Count(owner.Rows), table.RowDefaults.Size, table.RowDefaults.MinimumSize, table.RowDefaults.Insets, style, null);
    }

    /// <summary>
    /// Adds a new row below the specified one.
    /// <p>
    /// If <code>owner</code> is the root row, the new row is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner row.</param>
    /// <param name="size">The desired size of this row.</param>
    /// <param name="style">The style of the new row.</param>
    /// <returns>The new row.</returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, [NotNull] IRow owner, double size, [NotNull] INodeStyle style) {
      return table.AddRow(owner, Enumerable.Count(owner.Rows), size, table.RowDefaults.MinimumSize, table.RowDefaults.Insets, style, null);
    }

    /// <summary>
    /// Adds a new row below the specified one.
    /// <p>
    /// If <code>owner</code> is the root row, the new row is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner row.</param>
    /// <param name="size">The desired size of this row.</param>
    /// <param name="index">the index in the list of children of the new row, in the range of <code>0</code> to the number of children of the owner (both inclusive)</param>
    /// <param name="style">The style of the new row.</param>
    /// <returns>The new row.</returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, [NotNull] IRow owner, int index, double size, [NotNull] INodeStyle style) {
      return table.AddRow(owner, index, size, table.RowDefaults.MinimumSize, table.RowDefaults.Insets, style, null);
    }

    /// <summary>
    /// Adds a new row below the specified one.
    /// <p>
    /// If <code>owner</code> is the root row, the new row is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner row.</param>
    /// <param name="tag"></param>
    /// <returns>The new row.</returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, [NotNull] IRow owner, object tag) {
      return table.AddRow(owner, Enumerable.Count(owner.Rows), table.RowDefaults.Size, table.RowDefaults.MinimumSize, table.RowDefaults.Insets, table.RowDefaults.CreateStyle(), tag);
    }

    /// <summary>
    /// Adds a new row below the specified one.
    /// <p>
    /// If <code>owner</code> is the root row, the new row is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner row.</param>
    /// <param name="size">The desired size of this row.</param>
    /// <param name="tag"></param>
    /// <returns>The new row.</returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, [NotNull] IRow owner, double size, object tag) {
      return table.AddRow(owner, Enumerable.Count(owner.Rows), size, table.RowDefaults.MinimumSize, table.RowDefaults.Insets, table.RowDefaults.CreateStyle(), tag);
    }

    /// <summary>
    /// Adds a new row below the specified one.
    /// <p>
    /// If <code>owner</code> is the root row, the new row is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner row.</param>
    /// <param name="size">The desired size of this row.</param>
    /// <param name="index">the index in the list of children of the new row, in the range of <code>0</code> to the number of children of the owner (both inclusive)</param>
    /// <param name="tag"></param>
    /// <returns>The new row.</returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, [NotNull] IRow owner, int index, double size, object tag) {
      return table.AddRow(owner, index, size, table.RowDefaults.MinimumSize, table.RowDefaults.Insets, table.RowDefaults.CreateStyle(), tag);
    }

    /// <summary>
    /// Adds a new row below the specified one.
    /// <p>
    /// If <code>owner</code> is the root row, the new row is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner row.</param>
    /// <param name="style">The style of the new row.</param>
    /// <param name="tag"></param>
    /// <returns>The new row.</returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, [NotNull] IRow owner, [NotNull] INodeStyle style, object tag) {
      return table.AddRow(owner, Enumerable.Count(owner.Rows), table.RowDefaults.Size, table.RowDefaults.MinimumSize, table.RowDefaults.Insets, style, tag);
    }

    /// <summary>
    /// Adds a new row below the specified one.
    /// <p>
    /// If <code>owner</code> is the root row, the new row is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner row.</param>
    /// <param name="size">The desired size of this row.</param>
    /// <param name="style">The style of the new row.</param>
    /// <param name="tag"></param>
    /// <returns>The new row.</returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, [NotNull] IRow owner, double size, [NotNull] INodeStyle style, object tag) {
      return table.AddRow(owner, Enumerable.Count(owner.Rows), size, table.RowDefaults.MinimumSize, table.RowDefaults.Insets, style, tag);
    }

    /// <summary>
    /// Adds a new row below the specified one.
    /// <p>
    /// If <code>owner</code> is the root row, the new row is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner row.</param>
    /// <param name="size">The desired size of this row.</param>
    /// <param name="index">the index in the list of children of the new row, in the range of <code>0</code> to the number of children of the owner (both inclusive)</param>
    /// <param name="style">The style of the new row.</param>
    /// <param name="tag"></param>
    /// <returns>The new row.</returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, [NotNull] IRow owner, int index, double size, [NotNull] INodeStyle style, object tag) {
      return table.AddRow(owner, index, size, table.RowDefaults.MinimumSize, table.RowDefaults.Insets, style, tag);
    }
    #endregion

    #region Column-related methods

    /// <summary>
    /// Adds a new column below the specified one.
    /// <p>
    /// If <code>owner</code> is the root column, the new column is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner column.</param>
    /// <returns>The new column.</returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, [NotNull] IColumn owner) {
      return table.AddColumn(owner, Enumerable.Count(owner.Columns), table.ColumnDefaults.Size, table.ColumnDefaults.MinimumSize, table.ColumnDefaults.Insets, table.ColumnDefaults.CreateStyle(), null);
    }

    /// <summary>
    /// Adds a new column below the specified one.
    /// <p>
    /// If <code>owner</code> is the root column, the new column is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner column.</param>
    /// <param name="size">The desired size of this column.</param>
    /// <returns>The new column.</returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, [NotNull] IColumn owner, double size) {
      return table.AddColumn(owner, Enumerable.Count(owner.Columns), size, table.ColumnDefaults.MinimumSize, table.ColumnDefaults.Insets, table.ColumnDefaults.CreateStyle(), null);
    }

    /// <summary>
    /// Adds a new column below the specified one.
    /// <p>
    /// If <code>owner</code> is the root column, the new column is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner column.</param>
    /// <param name="index">the desired position in the list of childs column, in the range of <code>0</code> to the number of childs (both inclusive)</param>
    /// <param name="size">The desired size of this column.</param>
    /// <returns>The new column.</returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, [NotNull] IColumn owner, int index, double size) {
      return table.AddColumn(owner, index, size, table.ColumnDefaults.MinimumSize, table.ColumnDefaults.Insets, table.ColumnDefaults.CreateStyle(), null);
    }

    /// <summary>
    /// Adds a new column below the specified one.
    /// <p>
    /// If <code>owner</code> is the root column, the new column is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner column.</param>
    /// <param name="style">The style of the new column.</param>
    /// <returns>The new column.</returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, [NotNull] IColumn owner, [NotNull] INodeStyle style) {
      return table.AddColumn(owner, Enumerable.Count(owner.Columns), table.ColumnDefaults.Size, table.ColumnDefaults.MinimumSize, table.ColumnDefaults.Insets, style, null);
    }

    /// <summary>
    /// Adds a new column below the specified one.
    /// <p>
    /// If <code>owner</code> is the root column, the new column is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner column.</param>
    /// <param name="size">The desired size of this column.</param>
    /// <param name="style">The style of the new column.</param>
    /// <returns>The new column.</returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, [NotNull] IColumn owner, double size, [NotNull] INodeStyle style) {
      return table.AddColumn(owner, Enumerable.Count(owner.Columns), size, table.ColumnDefaults.MinimumSize, table.ColumnDefaults.Insets, style, null);
    }

    /// <summary>
    /// Adds a new column below the specified one.
    /// <p>
    /// If <code>owner</code> is the root column, the new column is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner column.</param>
    /// <param name="size">The desired size of this column.</param>
    /// <param name="index">the desired position in the list of childs column, in the range of <code>0</code> to the number of childs (both inclusive)</param>
    /// <param name="style">The style of the new column.</param>
    /// <returns>The new column.</returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, [NotNull] IColumn owner, int index, double size, [NotNull] INodeStyle style) {
      return table.AddColumn(owner, index, size, table.ColumnDefaults.MinimumSize, table.ColumnDefaults.Insets, style, null);
    }

    /// <summary>
    /// Adds a new column below the specified one.
    /// <p>
    /// If <code>owner</code> is the root column, the new column is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner column.</param>
    /// <param name="tag"></param>
    /// <returns>The new column.</returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, [NotNull] IColumn owner, object tag) {
      return table.AddColumn(owner, Enumerable.Count(owner.Columns), table.ColumnDefaults.Size, table.ColumnDefaults.MinimumSize, table.ColumnDefaults.Insets, table.ColumnDefaults.CreateStyle(), tag);
    }

    /// <summary>
    /// Adds a new column below the specified one.
    /// <p>
    /// If <code>owner</code> is the root column, the new column is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner column.</param>
    /// <param name="size">The desired size of this column.</param>
    /// <param name="tag"></param>
    /// <returns>The new column.</returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, [NotNull] IColumn owner, double size, object tag) {
      return table.AddColumn(owner, Enumerable.Count(owner.Columns), size, table.ColumnDefaults.MinimumSize, table.ColumnDefaults.Insets, table.ColumnDefaults.CreateStyle(), tag);
    }

    /// <summary>
    /// Adds a new column below the specified one.
    /// <p>
    /// If <code>owner</code> is the root column, the new column is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner column.</param>
    /// <param name="size">The desired size of this column.</param>
    /// <param name="index">the desired position in the list of childs column, in the range of <code>0</code> to the number of childs (both inclusive)</param>
    /// <param name="tag"></param>
    /// <returns>The new column.</returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, [NotNull] IColumn owner, int index, double size, object tag) {
      return table.AddColumn(owner, index, size, table.ColumnDefaults.MinimumSize, table.ColumnDefaults.Insets, table.ColumnDefaults.CreateStyle(), tag);
    }

    /// <summary>
    /// Adds a new column below the specified one.
    /// <p>
    /// If <code>owner</code> is the root column, the new column is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner column.</param>
    /// <param name="style">The style of the new column.</param>
    /// <param name="tag"></param>
    /// <returns>The new column.</returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, [NotNull] IColumn owner, [NotNull] INodeStyle style, object tag) {
      return table.AddColumn(owner, Enumerable.Count(owner.Columns), table.ColumnDefaults.Size, table.ColumnDefaults.MinimumSize, table.ColumnDefaults.Insets, style, tag);
    }

    /// <summary>
    /// Adds a new column below the specified one.
    /// <p>
    /// If <code>owner</code> is the root column, the new column is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner column.</param>
    /// <param name="size">The desired size of this column.</param>
    /// <param name="style">The style of the new column.</param>
    /// <param name="tag"></param>
    /// <returns>The new column.</returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, [NotNull] IColumn owner, double size, [NotNull] INodeStyle style, object tag) {
      return table.AddColumn(owner, Enumerable.Count(owner.Columns), size, table.ColumnDefaults.MinimumSize, table.ColumnDefaults.Insets, style, tag);
    }

    /// <summary>
    /// Adds a new column below the specified one.
    /// <p>
    /// If <code>owner</code> is the root column, the new column is added as the last top level node.
    /// </p>
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">the owner column.</param>
    /// <param name="size">The desired size of this column.</param>
    /// <param name="index">the desired position in the list of childs column, in the range of <code>0</code> to the number of childs (both inclusive)</param>
    /// <param name="style">The style of the new column.</param>
    /// <param name="tag"></param>
    /// <returns>The new column.</returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, [NotNull] IColumn owner, int index, double size, [NotNull] INodeStyle style, object tag) {
      return table.AddColumn(owner, index, size, table.ColumnDefaults.MinimumSize, table.ColumnDefaults.Insets, style, tag);
    }
    #endregion

    #region Convenience methods which add rows below the root row

    //following are a bunch of convenience methods which simply call the respective add method with the row parameter set to the root row

    /// <summary>
    /// Adds a new row below the root row.
    /// </summary>
    /// <returns></returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table) {
        return table.AddRow(table.RootRow);
    }

    /// <summary>
    /// Adds a new row below the root row.
    /// </summary>
    /// <param name="size">The desired size of this row.</param>
    /// <returns></returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, double size) {
      return table.AddRow(table.RootRow, size);
    }

    /// <summary>
    /// Adds a new row below the root row.
    /// </summary>
    /// <param name="size">The desired size of this row.</param>
    /// <param name="index">the desired position in the list of rows, in the range of <code>0</code> to the number of rows of the root row (both inclusive)</param>
    /// <returns></returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, int index, double size) {
        return table.AddRow(table.RootRow, index, size);
    }

    /// <summary>
    /// Adds a new row below the root row.
    /// </summary>
    /// <param name="style">The style of the new row.</param>
    /// <returns></returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, [NotNull] INodeStyle style) {
      return table.AddRow(table.RootRow, style);
    }

    /// <summary>
    /// Adds a new row below the root row.
    /// </summary>
    /// <param name="size">The desired size of this row.</param>
    /// <param name="style">The style of the new row.</param>
    /// <returns></returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, double size, [NotNull] INodeStyle style) {
      return table.AddRow(table.RootRow, size, style);
    }

    /// <summary>
    /// Adds a new row below the root row.
    /// </summary>
    /// <param name="tag"></param>
    /// <returns></returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, object tag) {
      return table.AddRow(table.RootRow, tag);
    }

    /// <summary>
    /// Adds a new row below the root row.
    /// </summary>
    /// <param name="size">The desired size of this row.</param>
    /// <param name="tag"></param>
    /// <returns></returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, double size, object tag) {
      return table.AddRow(table.RootRow, size, tag);
    }

    /// <summary>
    /// Adds a new row below the root row.
    /// </summary>
    /// <param name="size">The desired size of this row.</param>
    /// <param name="index">the desired position in the list of rows, in the range of <code>0</code> to the number of rows of the root row (both inclusive)</param>
    /// <param name="tag"></param>
    /// <returns></returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, int index, double size, object tag) {
      return table.AddRow(table.RootRow, index, size, tag);
    }

    /// <summary>
    /// Adds a new row below the root row.
    /// </summary>
    /// <param name="style">The style of the new row.</param>
    /// <param name="tag"></param>
    /// <returns></returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, [NotNull] INodeStyle style, object tag) {
      return table.AddRow(table.RootRow, style, tag);
    }

    /// <summary>
    /// Adds a new row below the root row.
    /// </summary>
    /// <param name="size">The desired size of this row.</param>
    /// <param name="style">The style of the new row.</param>
    /// <param name="tag"></param>
    /// <returns></returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, double size, [NotNull] INodeStyle style, object tag) {
      return table.AddRow(table.RootRow, size, style, tag);
    }

    /// <summary>
    /// Adds a new row below the root row.
    /// </summary>
    /// <param name="size">The desired size of this row.</param>
    /// <param name="index">the desired position in the list of rows, in the range of <code>0</code> to the number of rows of the root row (both inclusive)</param>
    /// <param name="style">The style of the new row.</param>
    /// <param name="tag"></param>
    /// <returns></returns>
    [NotNull]
    public static IRow AddRow([NotNull] this ITable table, int index, double size, [NotNull] INodeStyle style, object tag) {
      return table.AddRow(table.RootRow, index, size, style, tag);
    }
    #endregion

    #region Convenience methods which add columns to the right of the root column

    /// <summary>
    /// Adds a new column right of the root column.
    /// </summary>
    /// <returns></returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table) {
      return table.AddColumn(table.RootColumn);
    }

    /// <summary>
    /// Adds a new column right of the root column.
    /// </summary>
    /// <param name="size">The desired size of this column.</param>
    /// <returns></returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, double size) {
      return table.AddColumn(table.RootColumn, size);
    }

    /// <summary>
    /// Adds a new column right of the root column.
    /// </summary>
    /// <param name="size">The desired size of this column.</param>
    /// <param name="index">the desired position in the list of columns, in the range of <code>0</code> to the number of columns of the root column (both inclusive)</param>
    /// <returns></returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, int index, double size) {
      return table.AddColumn(table.RootColumn, index, size);
    }

    /// <summary>
    /// Adds a new column right of the root column.
    /// </summary>
    /// <param name="style">The style of the new column.</param>
    /// <returns></returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, [NotNull] INodeStyle style) {
      return table.AddColumn(table.RootColumn, style);
    }

    /// <summary>
    /// Adds a new column right of the root column.
    /// </summary>
    /// <param name="size">The desired size of this column.</param>
    /// <param name="style">The style of the new column.</param>
    /// <returns></returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, double size, [NotNull] INodeStyle style) {
      return table.AddColumn(table.RootColumn, size, style);
    }

    /// <summary>
    /// Adds a new column right of the root column.
    /// </summary>
    /// <param name="size">The desired size of this column.</param>
    /// <param name="index">the desired position in the list of columns, in the range of <code>0</code> to the number of columns of the root column (both inclusive)</param>
    /// <param name="style">The style of the new column.</param>
    /// <returns></returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, int index, double size, [NotNull] INodeStyle style) {
      return table.AddColumn(table.RootColumn, index, size, style);
    }

    /// <summary>
    /// Adds a new column right of the root column.
    /// </summary>
    /// <param name="tag"></param>
    /// <returns></returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, object tag) {
      return table.AddColumn(table.RootColumn, tag);
    }

    /// <summary>
    /// Adds a new column right of the root column.
    /// </summary>
    /// <param name="size">The desired size of this column.</param>
    /// <param name="tag"></param>
    /// <returns></returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, double size, object tag) {
      return table.AddColumn(table.RootColumn, size, tag);
    }

    /// <summary>
    /// Adds a new column right of the root column.
    /// </summary>
    /// <param name="size">The desired size of this column.</param>
    /// <param name="index">the desired position in the list of columns, in the range of <code>0</code> to the number of columns of the root column (both inclusive)</param>
    /// <param name="tag"></param>
    /// <returns></returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, int index, double size, object tag) {
      return table.AddColumn(table.RootColumn, index, size, tag);
    }

    /// <summary>
    /// Adds a new column right of the root column.
    /// </summary>
    /// <param name="style">The style of the new column.</param>
    /// <param name="tag"></param>
    /// <returns></returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, [NotNull] INodeStyle style, object tag) {
      return table.AddColumn(table.RootColumn, style, tag);
    }

    /// <summary>
    /// Adds a new column right of the root column.
    /// </summary>
    /// <param name="size">The desired size of this column.</param>
    /// <param name="style">The style of the new column.</param>
    /// <param name="tag"></param>
    /// <returns></returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, double size, [NotNull] INodeStyle style, object tag) {
      return table.AddColumn(table.RootColumn, size, style, tag);
    }

    /// <summary>
    /// Adds a new column right of the root column.
    /// </summary>
    /// <param name="size">The desired size of this column.</param>
    /// <param name="index">the desired position in the list of columns, in the range of <code>0</code> to the number of columns of the root column (both inclusive)</param>
    /// <param name="style">The style of the new column.</param>
    /// <param name="tag"></param>
    /// <returns></returns>
    [NotNull]
    public static IColumn AddColumn([NotNull] this ITable table, int index, double size, [NotNull] INodeStyle style, [CanBeNull]object tag) {
      return table.AddColumn(table.RootColumn, index, size, style, tag);
    }
    #endregion
    #region setParent methods

    /// <summary>
    /// Sets the given row as the parent of the given row
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">Specifies the row to be the new parent.</param>
    /// <param name="row">Specifies the row to become a sub row of the given row.</param>
    public static void SetParent([NotNull] this ITable table, [NotNull] IRow owner, [NotNull] IRow row) {
      table.SetParent(owner, row, Enumerable.Count(owner.Rows) - (row.Owner == owner ? 1 : 0));
    }

    /// <summary>
    /// Sets the given row as the parent of the given row
    /// </summary>
    /// <param name="table"></param>
    /// <param name="owner">Specifies the row to be the new parent.</param>
    /// <param name="column">Specifies the row to become a sub row of the given row.</param>
    public static void SetParent([NotNull] this ITable table, [NotNull] IColumn owner, [NotNull] IColumn column) {
      table.SetParent(owner, column, Enumerable.Count(owner.Columns) - (column.Owner == owner ? 1 : 0));
    }
    #endregion

    /// <summary>
    /// Removes the specified stripe from its table and hands its size and insets over to its children, its siblings
    /// or its parent, so that the outer size of the table is kept.
    /// </summary>
    /// <param name="table">Table this stripe belongs to. This has to be the table that is assigned to this stripes parent</param>
    /// <param name="stripe">The stripe to remove.</param>
    public static void RemoveStripe([NotNull] this ITable table, [NotNull] IStripe stripe) {
      // Ends with "return;" when the stripe has no parent, so a root stripe is never removed.
      IStripe parent = StripeExtensions.GetParent(stripe);
      // The table insets are read before anything changes. Removal can change how deep the stripe
      // nesting goes, and so the total insets. The last part of this method compares these old
      // insets with the new ones and gives any difference back to the outer leaf stripes.
      InsetsD tableInsets = GetTableInsets(table);
      if (parent == null) {
        return;
      }
      // Index, size and children are read before Remove. After removal the stripe is no longer
      // part of the hierarchy, so these values could not be found again.
      int index = StripeExtensions.GetIndex(stripe);
      double size = StripeExtensions.GetRequiredSize(stripe);
      // ToList takes a snapshot. The lazy child sequence would otherwise be enumerated after
      // Remove has already changed the hierarchy.
      List<IStripe> children = StripeExtensions.GetChildren(stripe).ToList();
      table.Remove(stripe);
      // When the stripe had children, its own cross start and end insets need a new home. Its size
      // is not moved because the children already fill that space.
      if (children.Any()) {
        // Under the root there is no parent inset left to grow. The removed stripe's start inset
        // goes to the first child and its end inset to the last child.
        if (StripeExtensions.IsRootStripe(parent)) {
          IStripe first = children.First();
          // A leaf child has no insets of its own to stretch, so it grows in size instead.
          // Example: a leaf of size 40 under a start inset of 10 becomes size 50.
          if (!StripeExtensions.GetChildren(first).Any()) {
            table.SetSize(first, StripeExtensions.GetRequiredSize(first) + StripeExtensions.GetCrossStartInset(stripe));
          } else if (stripe is IColumn) {
            table.SetStripeInsets(first, first.Insets.Plus(new InsetsD(StripeExtensions.GetCrossStartInset(stripe), 0, 0, 0)));
          } else if (stripe is IRow) {
            table.SetStripeInsets(first, first.Insets.Plus(new InsetsD(0, StripeExtensions.GetCrossStartInset(stripe), 0, 0)));
          }

          // The end side mirrors the start side. A column uses InsetsD's third value and a row
          // uses the fourth. When there is only one child, first and last are the same stripe and
          // it gets both.
          IStripe last = children.Last();
          if (!StripeExtensions.GetChildren(last).Any()) {
            table.SetSize(last, StripeExtensions.GetRequiredSize(last) + StripeExtensions.GetCrossEndInset(stripe));
          } else if (stripe is IColumn) {
            table.SetStripeInsets(last, last.Insets.Plus(new InsetsD(0, 0, StripeExtensions.GetCrossEndInset(stripe), 0)));
          } else if (stripe is IRow) {
            table.SetStripeInsets(last, last.Insets.Plus(new InsetsD(0, 0, 0, StripeExtensions.GetCrossEndInset(stripe))));
          }
        } else if (stripe is IColumn) {
          table.SetStripeInsets(parent, parent.Insets.Plus(new InsetsD(StripeExtensions.GetCrossStartInset(stripe), 0, StripeExtensions.GetCrossEndInset(stripe), 0)));
        } else if (stripe is IRow) {
          table.SetStripeInsets(parent, parent.Insets.Plus(new InsetsD(0, StripeExtensions.GetCrossStartInset(stripe), 0, StripeExtensions.GetCrossEndInset(stripe))));
        }
      } else {
        // With no children, the stripe's own size goes to a neighbour, so the parent keeps its
        // size.
        IEnumerable<IStripe> siblings = StripeExtensions.GetChildren(parent);
        if (siblings.Any()) {
          IStripe neighbor;
          // The previous sibling is used when there is one. The walk always goes down to its last
          // leaf, because only a leaf's size can grow directly. Siblings are read after Remove, so
          // index - 1 still points at the stripe that came just before.
          if (index != 0) {
            neighbor = siblings.ElementAt(index - 1);
            IEnumerable<IStripe> subStripes = StripeExtensions.GetChildren(neighbor);
            while (subStripes.Any()) {
              neighbor = subStripes.Last();
              subStripes = StripeExtensions.GetChildren(neighbor);
            }
          } else {
            neighbor = siblings.First();
            IEnumerable<IStripe> subStripes = StripeExtensions.GetChildren(neighbor);
            while (subStripes.Any()) {
              neighbor = subStripes.First();
              subStripes = StripeExtensions.GetChildren(neighbor);
            }
          }
          table.SetSize(neighbor, StripeExtensions.GetRequiredSize(neighbor) + size);
        } else if (!StripeExtensions.IsRootStripe(parent)) {
          table.SetSize(parent, size + StripeExtensions.GetCrossStartInset(parent) + StripeExtensions.GetCrossEndInset(parent));
        }
      }

      // When the total insets got smaller, for example because the deepest nested stripe was
      // removed, the outer leaf rows and columns take the difference. Example: the top inset drops
      // from 30 to 20, so the first leaf row grows by 10. A growing inset gives a negative delta,
      // and the leaf shrinks.
      InsetsD newInsets = GetTableInsets(table);
      double delta;
      IEnumerable<IRow> leafRows = StripeExtensions.GetLeafRows(table.RootRow);
      if (leafRows.Any()) {
        IRow firstRow = leafRows.First();
        delta = tableInsets.Top - newInsets.Top;
        if (delta != 0) {
          table.SetSize(firstRow, StripeExtensions.GetRequiredHeight(firstRow) + delta);
        }
        IRow lastRow = leafRows.Last();
        delta = tableInsets.Bottom - newInsets.Bottom;
        if (delta != 0) {
          table.SetSize(lastRow, StripeExtensions.GetRequiredHeight(lastRow) + delta);
        }
      }

      IEnumerable<IColumn> leafColumns = StripeExtensions.GetLeafColumns(table.RootColumn);
      if (leafColumns.Any()) {
        IColumn firstColumn = leafColumns.First();
        delta = tableInsets.Left - newInsets.Left;
        if (delta != 0) {
          table.SetSize(firstColumn, StripeExtensions.GetRequiredWidth(firstColumn) + delta);
        }
        IColumn lastColumn = leafColumns.Last();
        delta = tableInsets.Right - newInsets.Right;
        if (delta != 0) {
          table.SetSize(lastColumn, StripeExtensions.GetRequiredWidth(lastColumn) + delta);
        }
      }
    }

    /// <summary>
    /// Removes the specified stripe and all of its descendants from its table.
    /// </summary>
    /// <param name="table"></param>
    /// <param name="stripe">the stripe to remove</param>
    public static void RemoveStripeTree([NotNull] this ITable table, [NotNull] IStripe stripe) {
      // Descendants are removed in reverse order, so the deepest ones go before their ancestors.
      // ToList makes a snapshot first, because removal changes the tree while it is being walked.
      // The stripe itself is removed last.
      List<IStripe> subtree = Enumerable.Reverse(StripeExtensions.GetAllDescendants(stripe)).ToList();
      foreach (IStripe s in subtree) {
        table.Remove(s);
      }
      table.Remove(stripe);
    }

    /// <summary>
    /// Removes the specified stripe and all of its descendants from its table, using <see cref="RemoveStripe"/>
    /// for each of them so that the remaining stripes take over their sizes and insets.
    /// </summary>
    /// <param name="table"></param>
    /// <param name="stripe">the stripe to remove</param>
    public static void RemoveStripeTreeKeepingInsets([NotNull] this ITable table, [NotNull] IStripe stripe) {
      // Same order as in RemoveStripeTree, but each stripe goes through RemoveStripe. Its size and
      // insets are passed on step by step, and the table keeps its outer size.
      List<IStripe> subtree = Enumerable.Reverse(StripeExtensions.GetAllDescendants(stripe)).ToList();
      foreach (IStripe s in subtree) {
        RemoveStripe(table, s);
      }
      RemoveStripe(table, stripe);
    }

    /// <summary>
    /// Returns the first stripe binding under the point that passes the type, subregion and
    /// predicate filters. Only the topmost canvas object that is a node with both an ITable and a
    /// TableHitTester is searched. If nothing matches there, lower canvas objects are not tried and
    /// the result is null. Null is also returned when no such object is found.
    /// </summary>
    public static LabelStripeBinding HitTestStripe(PointD location, StripeTypes stripeTypes, StripeHitParts subregions, CanvasControl canvas, [CanBeNull]Predicate<LabelStripeBinding> predicate) {
      foreach (ICanvasObject hit in canvas.GetCanvasObjects(location)) {
        INode node = hit.UserObject as INode;
        if (node == null || LookupExtensions.Get<ITable>(node) == null) continue;
        ICanvasContext ctx = canvas.Context;
        TableHitTester hitTester = LookupExtensions.Get<TableHitTester>(node);
        if (hitTester == null) continue;
        IEnumerable<LabelStripeBinding> enumerable = hitTester.EnumerateHits(ctx, location, node);
        // The predicate is optional. Null means every binding that passes the type and subregion
        // filters is accepted.
        return enumerable.FirstOrDefault(hit1 => IsCompatible(hit1.Stripe, stripeTypes) && IsCompatible(hit1.Subregion, subregions) && (predicate == null || predicate.Invoke(hit1)));
      }
      return null;
    }

    /// <summary>
    /// Collects rows first, then columns. Each list is walked in reverse order of GetAllRows or
    /// GetAllColumns. A stripe counts as hit when its label visual creator reports a hit at the
    /// point relative to the node, or, if it has no IVisualCreatorProvider, when its bounds
    /// relative to the node contain the point.
    /// </summary>
    public static IEnumerable<IStripe> GetStripesAt(this ITable table, INode node, PointD location, StripeTypes stripeTypes, [CanBeNull]Predicate<IStripe> predicate)
    {
      IList<IStripe> result = new List<IStripe>();
      foreach (IRow row in Enumerable.Reverse(StripeExtensions.GetAllRows(table.RootRow))) {
        if (IsCompatible(row, stripeTypes) && (predicate == null || predicate.Invoke(row))) {
          IVisualCreatorProvider provider = LookupExtensions.Get<IVisualCreatorProvider>(row);
          if (provider != null) {
            // The label visual creator works in coordinates relative to the node, so the node's
            // layout origin is taken off the location first.
            if (provider.GetLabelVisualCreator().IsHit(location - RectangleExtensions.GetLocation(node.Layout), new HitTestContext(1, 0))) {
              result.Add(row);
            }
          } else if (StripeExtensions.GetRelativeBounds(row, node).Contains(location)) {
            result.Add(row);
          }
        }
      }

      foreach (IColumn column in Enumerable.Reverse(StripeExtensions.GetAllColumns(table.RootColumn))) {
        if (IsCompatible(column, stripeTypes) && (predicate == null || predicate.Invoke(column))) {
          IVisualCreatorProvider provider = LookupExtensions.Get<IVisualCreatorProvider>(column);
          if (provider != null) {
            if (provider.GetLabelVisualCreator().IsHit(location - RectangleExtensions.GetLocation(node.Layout), new HitTestContext(1, 0))) {
              result.Add(column);
            }
          } else if (StripeExtensions.GetRelativeBounds(column, node).Contains(location)) {
            result.Add(column);
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Same search as HitTestStripe, but it returns all bindings that match on the first table node
    /// found. The result is lazy, so the filters run when it is enumerated. When no table node is
    /// found, an empty sequence is returned, never null.
    /// </summary>
    [NotNull]
    public static IEnumerable<LabelStripeBinding> GetStripesAt(PointD location, StripeTypes stripeTypes, StripeHitParts subregions, CanvasControl canvas, [CanBeNull]Predicate<LabelStripeBinding> predicate) {
      foreach (ICanvasObject hit in canvas.GetCanvasObjects(location)) {
        INode node = hit.UserObject as INode;
        if (node == null || LookupExtensions.Get<ITable>(node) == null) continue;
        ICanvasContext ctx = canvas.Context;
        TableHitTester hitTester = LookupExtensions.Get<TableHitTester>(node);
        if (hitTester == null) continue;
        IEnumerable<LabelStripeBinding> enumerable = hitTester.EnumerateHits(ctx, location, node);
        return enumerable.Where(hit1 => IsCompatible(hit1.Stripe, stripeTypes) && IsCompatible(hit1.Subregion, subregions) && (predicate == null || predicate.Invoke(hit1)));
      }

      return EmptyEnumerable<LabelStripeBinding>.Instance;
    }

    /// <summary>
    /// True only if the stripe's type bits all lie inside validTypes. A stripe that is neither a
    /// Column nor a TableRow gives None, which is always compatible.
    /// </summary>
    internal static bool IsCompatible(IStripe checkType, StripeTypes validTypes) {
      StripeTypes type = GetStripeType(checkType);
      return (type & validTypes) == type;
    }

    /// <summary>
    /// True only if every part bit in check is also set in valid. An empty check value always
    /// passes.
    /// </summary>
    internal static bool IsCompatible(StripeHitParts check, StripeHitParts valid) {
      return (check & valid) == check;
    }

    internal static StripeTypes GetStripeType(IModelItem checkType) {
      if (checkType is IColumn)
        return StripeTypes.Column;
      if (checkType is IRow)
        return StripeTypes.Row;
      return StripeTypes.None;
    }

    /// <summary>
    /// Create's a table with the specified numbers of columns and rows.
    /// </summary>
    /// <param name="table"></param>
    /// <param name="columns"></param>
    /// <param name="rows"></param>
    public static void CreateGrid(this ITable table, int columns, int rows) {
      // All changes are grouped in one undo transaction, so clearing and building the grid can be
      // undone in one step. Without an undo manager the changes are made directly.
      IUndoManager undo = LookupExtensions.Get<IUndoManager>(table);
      ITransaction undoUnit = null;
      if(undo != null) {
        undoUnit = undo.BeginTransaction("Create Grid", "Create Grid");
      }
      // The old content is cleared first, so the result has exactly the given number of columns
      // and rows. Each one is added under the root with default size and style. Zero or negative
      // counts add nothing after the clear.
      Clear(table);
      for (int i = 0; i < columns; i++) {
        table.AddColumn();
      }
      for (int i = 0; i < rows; i++) {
        table.AddRow();
      }
      if (undoUnit != null) {
        undoUnit.End();
      }
    }

    /// <summary>
    /// Clears this table by removing all rows (and the respective columns) and columns (and the respective rows).
    /// </summary>
    /// <param name="table"></param>
    public static void Clear(this ITable table) {
      IUndoManager undo = LookupExtensions.Get<IUndoManager>(table);
      ITransaction undoUnit = null;
      if (undo != null) {
        undoUnit = undo.BeginTransaction("Clearing Table", "Clearing Table");
      }
      // The top-level rows and columns are copied into lists before removal, because
      // RemoveStripeTree changes the collections being walked. Removing the trees does not hand
      // sizes over, so the table's size is not kept.
      var tmpRow = new List<IRow>(table.RootRow.Rows);
      var tmpCol = new List<IColumn>(table.RootColumn.Columns);
      foreach(IRow r in tmpRow) {
        RemoveStripeTree(table, r);
      }
      foreach (IColumn c in tmpCol) {
        RemoveStripeTree(table, c);
      }
      if (undoUnit != null) {
        undoUnit.End();
      }
    }

    /// <summary>
    /// The preferred size is only written back when the renderer reports a different size, which
    /// avoids needless model changes.
    /// </summary>
    public static void ApplyPreferredLabelSize([NotNull] this ITable table, [NotNull] ILabel label) {
      ILabelStyle style = label.Style;
      SizeD prefsize = style.Renderer.GetPreferredSize(label, style);
      SizeD size = label.PreferredSize;
      if (prefsize.Width != size.Width || prefsize.Height != size.Height) {
        table.SetLabelPreferredSize(label, prefsize);
      }
    }

    /// <summary>
    /// A Table computes its insets itself. For other ITable implementations, the inset is the
    /// deepest sum of nested stripe insets on each side, plus the table's own insets. Example: a
    /// column with top inset 5 holding a child with top inset 8 gives a top of 13; adding a table
    /// top inset of 2 gives 15.
    /// </summary>
    public static InsetsD GetTableInsets(this ITable table) {

      DefaultTable gt = table as DefaultTable;
      if(gt != null) return gt.GetComputedInsets();
        
      double top = 0;
      double left = 0;
      double bottom = 0;
      double right = 0;

      // Columns decide the top and bottom insets, and rows decide the left and right. Each side
      // keeps the maximum over all top-level stripes.
      foreach (IColumn c in table.RootColumn.Columns) {
        double[] vals = c.Accumulate();
        top = Math.Max(top, vals[0]);
        bottom = Math.Max(bottom, vals[1]);
      }

      foreach (IRow r in table.RootRow.Rows) {
        double[] vals = r.Accumulate();
        left = Math.Max(left, vals[0]);
        right = Math.Max(right, vals[1]);
      }

      return new InsetsD(left+table.Insets.Left, top+table.Insets.Top, right+table.Insets.Right, bottom+table.Insets.Bottom);
    }

    /// <summary>
    /// Returns {top, bottom}. Each is this column's own inset plus the largest matching value among
    /// its children, found recursively. A leaf returns just its own insets.
    /// </summary>
    internal static double[] Accumulate(this IColumn c) {
      double top = 0;
      double bottom = 0;
      foreach (IColumn child in c.Columns) {
        double[] values = child.Accumulate();
        top = Math.Max(top, values[0]);
        bottom = Math.Max(bottom, values[1]);
      }
      return new double[] { top + c.Insets.Top, bottom + c.Insets.Bottom };
    }

    /// <summary>
    /// Returns {left, right}, built the same way as the column version: this row's own inset plus
    /// the largest child value, found recursively.
    /// </summary>
    internal static double[] Accumulate(this IRow r) {
      double left = 0;
      double right = 0;
      foreach (IRow child in r.Rows) {
        double[] values = child.Accumulate();
        left = Math.Max(left, values[0]);
        right = Math.Max(right, values[1]);
      }
      return new double[] { left + r.Insets.Left, right + r.Insets.Right };
    }
  }
}
