// Stand-in for WPF's grid (Mono has no WPF), for the tests' output only: a panel of rows and columns that keeps its
// children, each with the cell it is placed in (its attached properties) and the rows and columns it spans, and draws
// nothing.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace System.Windows.Controls
{
  public class Grid : Panel
  {
    private static readonly ConditionalWeakTable<UIElement, Dictionary<string, int>> ourCells =
      new ConditionalWeakTable<UIElement, Dictionary<string, int>>();

    public static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid), new PropertyMetadata(0));

    public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid), new PropertyMetadata(0));

    public RowDefinitionCollection RowDefinitions { get; } = new RowDefinitionCollection();

    public ColumnDefinitionCollection ColumnDefinitions { get; } = new ColumnDefinitionCollection();

    public static void SetRow(UIElement element, int value) => element.SetValue(RowProperty, value);

    public static void SetColumn(UIElement element, int value) => element.SetValue(ColumnProperty, value);

    public static void SetRowSpan(UIElement element, int value) => ourCells.GetOrCreateValue(element)["RowSpan"] = value;

    public static void SetColumnSpan(UIElement element, int value) => ourCells.GetOrCreateValue(element)["ColumnSpan"] = value;

    public static int GetRow(UIElement element) => (int) element.GetValue(RowProperty);

    public static int GetColumn(UIElement element) => (int) element.GetValue(ColumnProperty);
  }
}
