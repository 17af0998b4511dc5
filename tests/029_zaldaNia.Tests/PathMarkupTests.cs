using System;
using NUnit.Framework;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Drawing.Markup;

namespace zaldaNia.Tests
{
  /// <summary>
  /// A path written as markup (its move, line, quad, cubic and close segments) gives back the same path.
  /// </summary>
  public class PathMarkupTests
  {
    [Test]
    public void APathWrittenAsMarkupGivesBackTheSamePath()
    {
      var path = new GeometryPath();
      path.MoveTo(0, 0);
      path.LineTo(10, 0);
      path.QuadTo(15, 5, 10, 10);
      path.CubicTo(5, 15, 1, 14, 0, 10);
      path.Close();

      var markup = new GeneralPathMarkupExtension(path);

      Assert.That(markup.Items, Has.Count.EqualTo(5));
      var result = (GeometryPath) markup.ProvideValue(null);
      Assert.That(((IEquatable<GeometryPath>) result).Equals(path), Is.True);
    }
  }
}
