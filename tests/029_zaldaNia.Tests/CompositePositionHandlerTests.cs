using System;
using NUnit.Framework;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;

namespace zaldaNia.Tests
{
  /// <summary>
  /// The composite moves a group of items as one: a drag moves each item by the mouse's offset from the drag start,
  /// and setting its position moves each item by the offset from the last position set.
  /// </summary>
  public class CompositePositionHandlerTests
  {
    [Test]
    public void ADragMovesALocatedItemByTheMouseOffset()
    {
      var item = new LocatedItem(100, 50);
      var composite = new CompositePositionHandler<object>();
      composite.AddPositionHandler(item, item);

      composite.InitializeDrag(null);
      composite.HandleMove(null, new PointD(0, 0), new PointD(8, 3));

      Assert.That(item.X, Is.EqualTo(108));
      Assert.That(item.Y, Is.EqualTo(53));
    }

    [Test]
    public void SettingTheSamePositionTwiceMovesTheItemsOnce()
    {
      var item = new LocatedItem(100, 50);
      var composite = new CompositePositionHandler<object>();
      composite.AddPositionHandler(item, item);

      composite.SetPosition(new PointD(10, 10));
      composite.SetPosition(new PointD(10, 10));

      Assert.That(item.X, Is.EqualTo(110));
      Assert.That(item.Y, Is.EqualTo(60));
    }

    /// <summary>
    /// An item such as a bend, whose lookup offers a location and a way to move it.
    /// </summary>
    private sealed class LocatedItem : ILookupSource, IMovable, IPoint
    {
      public LocatedItem(double x, double y)
      {
        X = x;
        Y = y;
      }

      public double X { get; private set; }

      public double Y { get; private set; }

      public bool Move(PointD delta)
      {
        X += delta.X;
        Y += delta.Y;
        return delta.X != 0 || delta.Y != 0;
      }

      public object Lookup(Type type)
      {
        return type == typeof(IMovable) || type == typeof(IPoint) ? this : null;
      }
    }
  }
}
