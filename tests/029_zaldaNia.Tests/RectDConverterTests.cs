using System;
using NUnit.Framework;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.GraphML.Xaml;

namespace zaldaNia.Tests
{
  /// <summary>
  /// A rectangle written as an attribute value reads back the same, whatever the thread's culture; an
  /// export of a rectangle keeps a positive scale.
  /// </summary>
  public class RectDConverterTests
  {
    [Test]
    [SetCulture("de-DE")]
    public void ARectangleWrittenUnderACommaCultureReadsBack()
    {
      var serializer = new RectDValueSerializer();
      string text = serializer.ConvertToString(new RectD(1.5, 2, 3.25, 4), null);

      Assert.That(serializer.ConvertFromString(text, null), Is.EqualTo(new RectD(1.5, 2, 3.25, 4)));
    }

    [Test]
    public void AnExportOfARectangleRefusesAZeroScale()
    {
      var renderer = new PageRenderer(new RectD(0, 0, 100, 50));

      Assert.Throws<ArgumentOutOfRangeException>(() => renderer.FitWidth(0));
      Assert.That(renderer.Scale, Is.EqualTo(1));
    }
  }
}
