using System.Reflection;
using System.Windows.Controls;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.Views;

/// <summary>
///     Grid view column width protrudes on column data binding.
/// </summary>
public class AutoSizedGridView : GridView
{
    /// <summary>
    /// Internal WPF property set by reflection; it is null if the running WPF lacks it, and then
    /// PrepareItem throws.
    /// </summary>
    private static readonly PropertyInfo ourDesiredWidthProperty = typeof(GridViewColumn)
        .GetProperty("DesiredWidth", BindingFlags.NonPublic | BindingFlags.Instance);

    /// <summary>
    /// Lets a column regrow to its content as items are prepared, instead of keeping the width of
    /// the first items measured.
    /// </summary>
    protected override void PrepareItem(ListViewItem item)
    {
        // for every column copy actual width to stored desired width prop
        // and set width to NaN
        foreach (var column in Columns)
        {
            // Saved first because the width changes below can overwrite it.
            var desiredWidth = column.ActualWidth;
            // if column width is not set at design time
            // actual width should be used
            if (double.IsNaN(column.Width))
                column.Width = column.ActualWidth;

            // MAGIC: this realy works only when
            // setting NaN explicitly here
            column.Width = double.NaN;

            // returns column size to desired
            ourDesiredWidthProperty.SetValue(column, desiredWidth);
        }

        base.PrepareItem(item);
    }
}
