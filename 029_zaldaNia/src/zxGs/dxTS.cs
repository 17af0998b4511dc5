using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace zxGs;

public static class dxTS
{
  /// <summary>
  /// Sets the pen properties of this shape.
  /// </summary>
  /// <remarks>
  /// This covers <see cref="P:System.Windows.Shapes.Shape.Stroke" />, <see cref="P:System.Windows.Shapes.Shape.StrokeThickness" />, etc.
  /// </remarks>
  public static void sxT0([Fxfb] this Shape shape, [CanBeNull] Pen pen)
  {
    // No pen or no brush means no stroke; only the brush is cleared, and the other stroke settings
    // are left as they were.
    if (pen == null || pen.Brush == null)
    {
      if (shape.Stroke != null)
      {
        shape.Stroke = null;
      }
      return;
    }

    // Every property is compared before it is assigned, so matching values never raise change
    // notifications or cause a re-render.
    if (shape.Stroke != pen.Brush)
    {
      shape.Stroke = pen.Brush;
    }

    // A null dash style, the solid style, or a style with no dashes all count as solid, so only
    // the dash array is emptied. Dash cap and offset keep their old values.
    if (pen.DashStyle == null || pen.DashStyle == DashStyles.Solid || pen.DashStyle.Dashes == null)
    {
      if (shape.StrokeDashArray != null && shape.StrokeDashArray.Count > 0)
      {
        shape.StrokeDashArray.Clear();
      }
    }
    else
    {
      // The existing dash collection is refilled in place when its values differ; a new one is
      // created only if none exists. For example, shape [2,2] and pen [4,2] give a mismatch, and
      // the array is refilled as [4,2].
      bool flag = true;
      if (shape.StrokeDashArray == null)
      {
        flag = false;
      }
      else if (shape.StrokeDashArray.Count == pen.DashStyle.Dashes.Count)
      {
        for (int i = 0; i < pen.DashStyle.Dashes.Count; i++)
        {
          if (shape.StrokeDashArray[i] != pen.DashStyle.Dashes[i])
          {
            flag = false;
            break;
          }
        }
      }
      else
      {
        flag = false;
      }

      if (!flag)
      {
        if (shape.StrokeDashArray != null)
        {
          shape.StrokeDashArray.Clear();
        }
        else
        {
          shape.StrokeDashArray = new DoubleCollection();
        }

        foreach (double dash in pen.DashStyle.Dashes)
        {
          shape.StrokeDashArray.Add(dash);
        }
      }

      if (shape.StrokeDashCap != pen.DashCap)
      {
        shape.StrokeDashCap = pen.DashCap;
      }
      if (shape.StrokeDashOffset != pen.DashStyle.Offset)
      {
        shape.StrokeDashOffset = pen.DashStyle.Offset;
      }
    }

    if (shape.StrokeEndLineCap != pen.EndLineCap)
    {
      shape.StrokeEndLineCap = pen.EndLineCap;
    }
    if (shape.StrokeStartLineCap != pen.StartLineCap)
    {
      shape.StrokeStartLineCap = pen.StartLineCap;
    }
    if (shape.StrokeLineJoin != pen.LineJoin)
    {
      shape.StrokeLineJoin = pen.LineJoin;
    }
    if (shape.StrokeMiterLimit != pen.MiterLimit)
    {
      shape.StrokeMiterLimit = pen.MiterLimit;
    }
    if (shape.StrokeThickness != pen.Thickness)
    {
      shape.StrokeThickness = pen.Thickness;
    }
  }

  /// <summary>
  /// Convenience arrange method to set the corresponding reserved arrange rectangle for the element.
  /// </summary>
  /// <param name="element">The element to arrange.</param>
  /// <param name="rectangle">The rectangle this element should be arranged to.</param>
  public static void NxTe([Fxfb] this UIElement element, Rect rectangle)
  {
    // Stores the rectangle that the host reads in its measure and arrange steps; the layout pass
    // uses it later.
    zaldaNia.Controls.CanvasControl.NxU3(element, rectangle);
  }

  /// <summary>
  /// Sets the corresponding dependency property of this visual that is used as this visual's tag.
  /// </summary>
  public static T axTM<T>([Fxfb] this Visual element, T tag)
  {
    zaldaNia.Controls.CanvasControl.JxUe(element, tag);
    return tag;
  }

  /// <summary>
  /// Gets the corresponding dependency property of this visual that is used as this visual's tag
  /// or null.
  /// </summary>
  public static T RxTB<T>([Fxfb] this Visual element)
  {
    object obj = zaldaNia.Controls.CanvasControl.PxU0(element);
    if (obj is T)
    {
      return (T)obj;
    }

    // A missing tag or one of another type gives default(T), so a value type yields zero, not
    // null.
    return default(T);
  }

  internal static void bxTb([Fxfb] this Visual visual, bool enabled)
  {
    // Applies the setting to the whole visual subtree recursively, depth first.
    Stylus.SetIsPressAndHoldEnabled(visual, enabled);
    int childrenCount = VisualTreeHelper.GetChildrenCount(visual);
    for (int i = 0; i < childrenCount; i++)
    {
      if (!(VisualTreeHelper.GetChild(visual, i) is Visual child))
      {
        continue;
      }
      child.bxTb(enabled);
    }
  }
}
