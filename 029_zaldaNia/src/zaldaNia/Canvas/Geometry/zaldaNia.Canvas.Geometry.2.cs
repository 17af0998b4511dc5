using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;


namespace zaldaNia.Canvas.Geometry
{
  /// <summary>
  /// A data structure that represents an immutable <see cref="IPoint"/> with <see cref="double"/> coordinates.
  /// </summary>
  public sealed class ImmutablePoint : IPoint, ICloneable
  {
    private readonly double _y;

    private readonly double _x;

    /// <summary>
    /// Creates a new <see cref="ImmutablePoint"/> from the given x and y value.
    /// </summary>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    public ImmutablePoint(double x, double y)
    {
      _x = x;
      _y = y;
    }

    /// <summary>Gets the x coordinate.</summary>
    public double X
    {
      get
      {
        return _x;
      }
    }

    /// <summary>Gets the y coordinate.</summary>
    public double Y
    {
      get
      {
        return _y;
      }
    }

    /// <see cref="ICloneable.Clone"/>
    public object Clone()
    {
      // Returning this is enough because the instance can never change; no copy is needed.
      return this;
    }

    /// <summary>
    /// Creates a new <see cref="ImmutablePoint"/> with the given coordinates or returns
    /// <see cref="Origin"/> if both -- x and y -- are 0.
    /// </summary>
    /// <param name="x">the x-coordinate</param>
    /// <param name="y">the y-coordinate</param>
    public static IPoint Create(double x, double y)
    {
      // Any point with both coordinates zero, including -0.0, yields the shared Origin instance,
      // so callers may compare against Origin by reference only for points made here.
      if (x == 0 && y == 0)
        return Origin;
      return
        new ImmutablePoint(x, y);
    }

    /// <summary>
    /// Conversion method for creating an immutable point from an arbitrary {point}.
    /// </summary>
    /// <param name="p">the point to convert</param>
    public static IPoint Create(IPoint p)
    {
      // Goes through Create so a zero point also collapses to Origin; a null p throws
      // NullReferenceException.
      return Create
          (p.X, p.Y);
    }

    /// <summary>
    /// Conversion method for creating a view on the coordinates of a given
    /// {point}.
    /// </summary>
    /// <remarks>
    /// <para>
    /// If the object is an <see cref="ImmutablePoint"/> or a <see cref="PointWrapper"/>
    /// instance already, it will be returned as is. Otherwise it will be wrapped
    /// in a new <see cref="PointWrapper"/>.
    /// </para>
    /// </remarks>
    /// <param name="p">the point to view on.</param>
    public static IPoint CreateView(IPoint p)
    {
      Type pointType = p.GetType();
      // The check is on the exact runtime type, so subclasses of PointWrapper are wrapped again; a
      // null p throws NullReferenceException here.
      if (pointType == typeof(ImmutablePoint) || pointType == typeof(PointWrapper))
        return p;
      return new PointWrapper(p);
    }

    /// <summary>
    /// Conversion method for creating a view on the dimensions of a given
    /// {size} as a point.
    /// </summary>
    /// <remarks>
    /// The returned point reflects the current width and height of the size.
    /// </remarks>
    /// <param name="size">the size to view on.</param>
    public static IPoint CreateView(ISizeD size)
    {
      if (size == null)
        throw new ArgumentNullException("size", "size cannot be null!");
      return new SizePoint(size);
    }

    /// <summary>
    /// Conversion method for creating a difference vector of two given points.
    /// </summary>
    /// <param name="anchor">the anchor point</param>
    /// <param name="point">some other point</param>
    public static IPoint CreateDifference(IPoint anchor, IPoint point)
    {
      return new ImmutablePoint.PointDifference(anchor,point);
    }

    /// <summary>
    /// Origin. Neutral translation element.
    /// </summary>
    public static readonly IPoint Origin = new ImmutablePoint(0, 0);

    /// <summary>
    /// A live view rather than a snapshot; neither argument is checked for null, so a null shows up
    /// only when X or Y is first read.
    /// </summary>
    private class PointDifference : IPoint
    {
      private readonly IPoint _anchor;
      private readonly IPoint _point;

      public PointDifference(IPoint anchor, IPoint point)
      {
        _anchor = anchor;
        _point = point;
      }

      /// <summary>
      /// Gets X.
      /// </summary>
      public double X
      {
        // Recomputed on every read, so the vector follows later moves of either point; anchor
        // (1,2) and point (4,6) give (3,4).
        get { return _point.X - _anchor.X; }
      }

      /// <summary>
      /// Gets Y.
      /// </summary>
      public double Y
      {
        get { return _point.Y - _anchor.Y; }
      }
    }

    /// <summary>
    /// Width maps to X and Height to Y, read on each access so the point tracks later size changes.
    /// </summary>
    private class SizePoint : IPoint
    {
      private readonly ISizeD _viewedSize;

      public SizePoint(ISizeD size)
      {
        _viewedSize = size;
      }

      /// <summary>
      /// Gets X.
      /// </summary>
      public double X
      {
        get { return _viewedSize.Width; }
      }

      /// <summary>
      /// Gets Y.
      /// </summary>
      public double Y
      {
        get { return _viewedSize.Height; }
      }
    }
  }
}
