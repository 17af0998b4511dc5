/*
 * Holds an RGB color difference as doubles, so colors can be taken relative to an origin color,
 * scaled, subtracted and crossed without intermediate rounding. Conversion back to a color happens
 * only at the end. Apart from rounding and clamping, FromColor and ToColor undo each other for the
 * same origin.
 */
namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator
{
  using System;
  using System.Drawing;

  /// <summary>
  /// This class describes a vector in 3D RGB space.
  /// Unlike System.Drawing.Color, consturctor can be applied with double values, not rounded.
  /// </summary>
  internal class Vector
  {
    public readonly double X;
    public readonly double Y;
    public readonly double Z;

    public Vector(double x, double y, double z)
    {
      X = x; Y = y; Z = z;
    }

    public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

    public static Vector FromColor(Color color, Color originColor)
    {
      // Example: color (200,100,50) against origin (100,100,100) gives (100,0,-50).
      return new Vector(color.R - originColor.R, color.G - originColor.G, color.B - originColor.B);
    }

    public Color ToColor(Color originColor)
    {
      // Adds the origin back per component and clamps. Example: (100,0,-50) scaled by 2 on origin
      // (100,100,100) gives 300, 100 and 0, which become 255, 100 and 0.
      int XX = ToColorComponent(originColor.R + X);
      int YY = ToColorComponent(originColor.G + Y);
      int ZZ = ToColorComponent(originColor.B + Z);
      // The three-argument overload yields a fully opaque color.
      return Color.FromArgb(XX, YY, ZZ);
    }
    /// <summary>
    /// Converts value to valid range [0;255]
    /// </summary>
    private static int ToColorComponent(double value)
    {
      // Math.Round defaults to rounding halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
      var result = (int)Math.Round(value);
      if(result < 0)
      {
        result = 0;
      }
      if(result > 255)
      {
        result = 255;
      }
      return result;
    }

    /// <summary>
    /// Computes the cross product, which is perpendicular to both inputs. Example: (1,0,0) and
    /// (0,1,0) give (0,0,1).
    /// </summary>
    public static Vector Multiply(Vector v1, Vector v2)
    {
      double newX = (v1.Y * v2.Z) - (v2.Y * v1.Z);
      double newY = (v1.Z * v2.X) - (v2.Z * v1.X);
      double newZ = (v1.X * v2.Y) - (v2.X * v1.Y);
      return new Vector(newX, newY, newZ);
    }

    public static Vector operator -(Vector v1, Vector v2)
    {
      return new Vector(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
    }

    public static Vector operator *(Vector v, double s)
    {
      return new Vector(v.X * s, v.Y * s, v.Z * s);
    }
  }
}
