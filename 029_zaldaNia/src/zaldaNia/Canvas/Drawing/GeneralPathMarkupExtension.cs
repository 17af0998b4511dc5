using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Markup;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Drawing.Markup
{
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [ContentProperty("Items")]
  public sealed class GeneralPathMarkupExtension : System.Windows.Markup.MarkupExtension
  {
    private readonly ArrayList items = new ArrayList();

    /// <summary>Create a <see cref="GeometryPath"/> markup extension.</summary>
    public GeneralPathMarkupExtension() : base() { }

    /// <summary>Create a new markup extension with initial values from an existing <see cref="GeometryPath"/>.</summary>
    public GeneralPathMarkupExtension(GeometryPath path)
    {
      GeometryPath.PathCursor cursor = path.GetCursor();
      // This buffer holds six values, which covers the largest segment, CubicTo, with three
      // points. Each segment reads only the leading entries it uses.
      double[] coords = new double[6];
      while(cursor.MoveNext()) {
        var switchVal = cursor.GetSegment(coords);
        switch(switchVal) {
          case PathSegmentType.QuadTo:
              Items.Add(new QuadTo(coords[0], coords[1], coords[2], coords[3]));
            break;
          case PathSegmentType.Close: {
            Items.Add(new Close());
            break;
          }
          case PathSegmentType.LineTo: {
            Items.Add(new LineTo(coords[0], coords[1]));
            break;
          }
          case PathSegmentType.MoveTo: {
            Items.Add(new MoveTo(coords[0], coords[1]));
            break;
          }
          case PathSegmentType.CubicTo: {
            Items.Add(new CubicTo(coords[0], coords[1], coords[2], coords[3], coords[4],
                coords[5]));
            break;
          }
          default:
            // Any segment type not handled above stops the copy with an exception
            // rather than dropping the segment silently.
            throw new ArgumentOutOfRangeException();
        }
      }
    }

    /// <inheritdoc/>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // Items are appended in declaration order, and any item that is not a path segment
      // fails the foreach cast.
      var path = new GeometryPath(items.Count);
      foreach(IPathSegment element in items) {
        element.AppendTo(path);
      }
      return path.Clone();
    }

    /// <exclude/> For internal use only.
    /// <param name="value">For internal use only.</param>
    public void AddChild(object value)
    {
      IPathSegment pathElement = value as IPathSegment;
      // Values that are not path segments are ignored here instead of throwing.
      if(pathElement != null) {
        Items.Add(pathElement);
      }
    }

    /// <summary>
    /// Gets a collection element for XAML.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public IList Items
    {
      get { return items; }
    }

    /// <exclude/> For internal use only.
    /// <param name="text">For internal use only.</param>
    public void AddText(string text) { }
  }
}
