namespace zaldaNia.Canvas.Geometry
{
  /// <summary>
  /// Mutable size type that represents the area of a rectangle.
  /// </summary>
  public class Size : IMutableSize
  {
    private double width;
    private double height;

    /// <summary>
    /// Creates a new Size instance with width and height 0.
    /// </summary>
    public Size() : this(0, 0)
    {
    }

    /// <summary>
    /// Creates a new Size instance with the given dimensions.
    /// </summary>
    /// <param name="width">the width which must be greater or equal to 0</param>
    /// <param name="height">the height which must be greater or equal to 0</param>
    public Size(double width, double height)
    {
      this.width = width;
      this.height = height;
    }

    /// <summary>
    /// Width component of this Size
    /// </summary>
    public double Width
    {
      get
      {
        return width;
      }
      set
      {
        width = value;
      }
    }

    /// <summary>
    /// Height component of this Size
    /// </summary>
    public double Height
    {
      get
      {
        return height;
      }
      set
      {
        height = value;
      }
    }

    /// <summary>
    /// Convenience method that creates a Size from the information in a size implementation
    /// </summary>
    /// <param name="size">Source size</param>
    /// <returns>a new Size instance</returns>
    public static Size Create(ISize size)
    {
      return Create(size.Width, size.Height);
    }
    
    /// <summary>
    /// Convenience method to convert a standard WPF size to this size type
    /// </summary>
    /// <param name="size">the WPF size</param>
    /// <returns>a new Size instance</returns>
    public static explicit operator Size(System.Windows.Size size)
    {
      return Create(size.Width, size.Height);
    }

    /// <summary>
    /// Convenience method to convert this size type to a standard WPF size
    /// </summary>
    /// <param name="size">own size type</param>
    /// <returns>standard WPF size</returns>
    public static explicit operator System.Windows.Size(Size size)
    {
      return new System.Windows.Size(size.Width, size.Height);
    }

    /// <summary>
    /// Creates a new Size instance.
    /// </summary>
    /// <param name="width">the width x component, must be greater or equal to 0</param>
    /// <param name="height">the height y component, must be greater or equal to 0</param>
    /// <returns>a new Size instance</returns>
    public static Size Create(double width, double height)
    {
      return new Size(width, height);
    }

    /// <summary>
    /// Creates a new size that spans between two points
    /// </summary>
    /// <param name="p1">the first point</param>
    /// <param name="p2">the second point, which is moved when the size is changed</param>
    /// <returns>a size that reflects the distance between the two points</returns>
    public static IMutableSize Create(IPoint p1, IMutablePoint p2)
    {
        return new PointSpan(p1, p2);
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy, which is enough because the fields are only doubles.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }

    #region Nested classes
    /// <summary>
    /// Width and Height are p2 minus p1 and can be negative. Example: p1 at (10,5) and p2 at (4,8)
    /// give a width of -6 and a height of 3.
    /// </summary>
    private class PointSpan : IMutableSize
      {
          private readonly IPoint p1;
          private readonly IMutablePoint p2;

          public PointSpan(IPoint p1, IMutablePoint p2)
          {
            this.p1 = p1;
            this.p2 = p2;
          }

          public double Width
          {
            get
            {
              return p2.X - p1.X;
            }
            set
            {
              // Setting a dimension moves p2 only, and p1 stays fixed. Example: with p1.X at 10,
              // setting the width to 7 puts p2.X at 17.
              p2.X = p1.X + value;
            }
          }
          public double Height
          {
            get
            {
              return p2.Y - p1.Y;
            }
            set
            {
              p2.Y = p1.Y + value;
            }
          }
        }
    #endregion
  }
}
