/*
 * Attached properties that make chosen GridView columns of a ListView share its spare width.
 * Stretch marks a GridViewColumn, and IsStretched, when set on a ListView, hooks that ListView's
 * Loaded and SizeChanged events. On either event, SetColumnWidths subtracts the actual widths of
 * the unmarked columns from the ListView's actual width and gives each marked column an equal
 * share of the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  public class ResizeColumnsBehaviour : DependencyObject
  {
    public static readonly DependencyProperty StretchProperty =
      DependencyProperty.RegisterAttached("Stretch", typeof(bool), typeof(ResizeColumnsBehaviour),
        new UIPropertyMetadata(false, null, OnCoerceStretch));

    public static bool GetStretch(DependencyObject obj)
    {
      return (bool)obj.GetValue(StretchProperty);
    }

    public static void SetStretch(DependencyObject obj, bool value)
    {
      obj.SetValue(StretchProperty, value);
    }

    public static object OnCoerceStretch(DependencyObject source, object value)
    {
      // The coerce callback serves as a type guard: setting Stretch on anything but a
      // GridViewColumn throws ArgumentException.
      if (!(source is GridViewColumn))
        throw new ArgumentException("This property may only be used on GridViewColumns");
      return value;
    }

    public static readonly DependencyProperty IsStretchedProperty =
      DependencyProperty.RegisterAttached("IsStretched", typeof(bool), typeof(ResizeColumnsBehaviour),
        new UIPropertyMetadata(true, null, OnCoerceStretched));

    public static bool GetIsStretched(DependencyObject obj)
    {
      return (bool)obj.GetValue(IsStretchedProperty);
    }

    public static void SetIsStretched(DependencyObject obj, bool value)
    {
      obj.SetValue(IsStretchedProperty, value);
    }

    public static object OnCoerceStretched(DependencyObject source, object value)
    {
      if (!(source is ListView))
        throw new ArgumentException("This property may only be used on ListViews");

      var lv = (ListView)source;
      // The ListView is wired up here, inside coercion, so this happens only when IsStretched is
      // set on it.
      lv.Loaded += OnListViewLoaded;
      lv.SizeChanged += OnListViewSizeChanged;
      return value;
    }

    private static void OnListViewSizeChanged(object sender, SizeChangedEventArgs e)
    {
      var listView = (ListView)sender;
      // Size changes before the first load are ignored; OnListViewLoaded does the initial sizing.
      if (listView.IsLoaded)
      {
        SetColumnWidths(listView);
      }
    }

    private static void OnListViewLoaded(object sender, RoutedEventArgs e)
    {
      var listView = (ListView)sender;
      SetColumnWidths(listView);
    }

    private static void SetColumnWidths(ListView listView)
    {
      var fixedWidth = 0.0;
      var gridView = listView.View as GridView;
      if (gridView != null)
      {
        var gridWidth = listView.ActualWidth;
        fixedWidth += NotResizedColumns(gridView).Sum(column => column.ActualWidth);
        var resizedColumns = ResizedColumns(gridView);
        if (resizedColumns != null)
        {
          var columnWidth = resizedColumns.Count();
          foreach (var column in resizedColumns)
          {
            // Example: a ListView 500 wide with fixed columns of 120 and 80 and two stretched
            // columns gives 300 / 2 = 150 each. If the fixed columns exceed the width, Math.Max
            // makes each share 0. With no stretched columns the loop body never runs, so there is
            // no division by zero.
            var newWidth = Math.Max(0, gridWidth - fixedWidth)/columnWidth;
            if (newWidth >= 0.0)
              column.Width = newWidth;
          }
        }
      }
    }

    private static IEnumerable<GridViewColumn> ResizedColumns(GridView gridView)
    {
      // Columns never given Stretch keep its default of false and so fall into NotResizedColumns.
      return gridView.Columns.Where(t => t.GetValue(StretchProperty).Equals(true));
    }

    private static IEnumerable<GridViewColumn> NotResizedColumns(GridView gridView)
    {
      return gridView.Columns.Where(t => t.GetValue(StretchProperty).Equals(false));
    }
  }
}
