// Stand-in for WPF's affine matrix (WindowsBase; test-only WPF under Mono, see the project): the type that GraphML's
// serializers are keyed by, and the value of the transforms that 029's canvas draws through; a matrix made with no
// values is the identity. A point is multiplied from the left (offsets in the last row).
namespace System.Windows.Media
{
  public struct Matrix
  {
    private readonly bool mySet;
    private readonly double myM11, myM12, myM21, myM22, myOffsetX, myOffsetY;

    public Matrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
    {
      mySet = true;
      myM11 = m11;
      myM12 = m12;
      myM21 = m21;
      myM22 = m22;
      myOffsetX = offsetX;
      myOffsetY = offsetY;
    }

    public static Matrix Identity => new Matrix();

    public double M11 => mySet ? myM11 : 1;

    public double M12 => mySet ? myM12 : 0;

    public double M21 => mySet ? myM21 : 0;

    public double M22 => mySet ? myM22 : 1;

    public double OffsetX => mySet ? myOffsetX : 0;

    public double OffsetY => mySet ? myOffsetY : 0;

    public bool IsIdentity => Equals(Identity);

    /// <summary>The matrix that applies the first, then the second.</summary>
    public static Matrix Multiply(Matrix trans1, Matrix trans2) =>
      new Matrix(trans1.M11 * trans2.M11 + trans1.M12 * trans2.M21, trans1.M11 * trans2.M12 + trans1.M12 * trans2.M22,
        trans1.M21 * trans2.M11 + trans1.M22 * trans2.M21, trans1.M21 * trans2.M12 + trans1.M22 * trans2.M22,
        trans1.OffsetX * trans2.M11 + trans1.OffsetY * trans2.M21 + trans2.OffsetX,
        trans1.OffsetX * trans2.M12 + trans1.OffsetY * trans2.M22 + trans2.OffsetY);

    public void Invert()
    {
      double determinant = M11 * M22 - M12 * M21;
      if (determinant == 0)
        throw new InvalidOperationException("The matrix can't be inverted.");
      this = new Matrix(M22 / determinant, -M12 / determinant, -M21 / determinant, M11 / determinant,
        (M21 * OffsetY - OffsetX * M22) / determinant, (OffsetX * M12 - M11 * OffsetY) / determinant);
    }

    /// <summary>Moves what the matrix gives by the offset.</summary>
    public void Translate(double offsetX, double offsetY) => this = new Matrix(M11, M12, M21, M22, OffsetX + offsetX, OffsetY + offsetY);

    /// <summary>Scales about the centre before what the matrix does.</summary>
    public void ScaleAtPrepend(double scaleX, double scaleY, double centerX, double centerY) =>
      this = Multiply(new Matrix(scaleX, 0, 0, scaleY, centerX - scaleX * centerX, centerY - scaleY * centerY), this);

    public bool Equals(Matrix value) =>
      M11 == value.M11 && M12 == value.M12 && M21 == value.M21 && M22 == value.M22 && OffsetX == value.OffsetX && OffsetY == value.OffsetY;

    public override bool Equals(object o) => o is Matrix matrix && Equals(matrix);

    public override int GetHashCode() => M11.GetHashCode() ^ M12.GetHashCode() ^ M21.GetHashCode() ^ M22.GetHashCode() ^ OffsetX.GetHashCode() ^ OffsetY.GetHashCode();
  }
}
