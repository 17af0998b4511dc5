/*
 * Defines an icon id that wraps another icon id together with a color, and an owner that renders
 * it as the base icon's drawing moved to the origin with a one-pixel, 19-by-19 square outline in
 * that color around it. Equality and ordering use both the base icon and the color, so bordered
 * variants differ from each other by color. The indicator's context menu uses such an id to mark
 * checked actions.
 */
using System;
using System.Windows;
using System.Windows.Media;
using JetBrains.Application.Icons;
using JetBrains.Application.UI.Extensions;
using JetBrains.Application.UI.Icons;
using JetBrains.UI.Icons;
using JetBrains.Util;
using JetBrains.Util.NetFX.Interop;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.Views.CheckedIcon
{
  public class BorderIconId : IconId
  {
    public IconId BaseIcon { get; }
    public Color Color { get; }

    public BorderIconId(IconId baseIcon, Color color)
    {
      BaseIcon = baseIcon;
      Color = color;
    }

    /// <summary>
    /// Static object.Equals lets two null base icons count as equal.
    /// </summary>
    protected bool Equals(BorderIconId other)
    {
      return Equals(BaseIcon, other.BaseIcon) && Equals(Color, other.Color);
    }

    public override string ToString()
    {
      // The two strings are joined with no separator.
      return $"{BaseIcon}{Color}";
    }

    public override int CompareTo(IconId otherRaw)
    {
      // Ordering uses the base icon first and then the color, as equality does.
      var other = otherRaw as BorderIconId;
      // Against an id of another type, the base icon alone decides the order.
      if (other == null)
        return BaseIcon.CompareTo(otherRaw);
      var result = BaseIcon.CompareTo(other.BaseIcon);
      return result != 0 ? result : string.CompareOrdinal(Color.ToString(), other.Color.ToString());
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj))
        return false;
      if (ReferenceEquals(this, obj))
        return true;
      // The exact type check means an instance of a subclass never equals an instance of this
      // class.
      if (obj.GetType() != GetType())
        return false;

      return Equals((BorderIconId) obj);
    }

    public override int GetHashCode()
    {
      // Colors are left out of the hash, so ids differing only by color share a hash while
      // remaining unequal; equal ids still always hash alike.
      return BaseIcon != null ? BaseIcon.GetHashCode() : 0;
    }
  }

  public class BorderIconIdOwner : IIconIdOwner
  {
    public Type IconIdType { get; } = typeof(BorderIconId);

    public ImageSource TryGetImage(IconId iconid, IconTheme theme, IThemedIconManagerPerThemeCache themedIconManagerPerThemeCache, OnError onerror)
    {
      var id = (BorderIconId) iconid;
      var baseIcon = id.BaseIcon;
      // The base icon's image source must be a DrawingImage; any other image source makes this
      // cast throw.
      var baseIconDrawing = ((DrawingImage) themedIconManagerPerThemeCache.GetIconImageSource(baseIcon)).Drawing;
      var group = new DrawingGroup();
      // A drawing whose bounds start at, say, (2,3) is translated by (-2,-3), so the group's
      // bounds start at the origin before the border is sized.
      if (baseIconDrawing.Bounds.Location != new Point(0, 0))
      {
        var transform = new DrawingGroup {Transform = new TranslateTransform(-baseIconDrawing.Bounds.Location.X, -baseIconDrawing.Bounds.Location.Y)};
        transform.Children.Add(baseIconDrawing);
        group.Children.Add(transform);
      }
      else
        group.Children.Add(baseIconDrawing);

      // The border is sized from the group's bounds, which already include the translation.
      var borderDrawing = CreateBorder(id.Color, group.Bounds);
      group.Children.Add(borderDrawing);

      var drawing = new DrawingImage(group);
      // Freezing makes the WPF image immutable, which also allows it to be used from other
      // threads.
      drawing.Freeze();
      return drawing;
    }

    static GeometryDrawing CreateBorder(Color color, Rect bounds)
    {
      // For a drawing 16 wide, shift is 1.5, giving a square from (-1.5,-1.5) to (17.5,17.5)
      // centered on it; the vertical offset is also derived from the width.
      double shift = (19 - bounds.Width) / 2;
      var borderRect = new Rect(new Point(-shift, -shift), new Size(19, 19));
      var borderRectGeom = new RectangleGeometry(borderRect).Freezed();
      var myGeometryDrawing =
        new GeometryDrawing(new SolidColorBrush(Colors.Transparent), new Pen(new SolidColorBrush(color), 1),
          borderRectGeom);
      return myGeometryDrawing;
    }
  }
}
