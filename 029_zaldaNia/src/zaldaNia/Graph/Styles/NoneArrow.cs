/*
 * Concrete arrowhead that draws nothing: it has zero measured length and scale 1 and keeps only
 * the crop length it is given. It returns itself as visual creator and bounds provider, creates
 * and updates no visual, and reports empty bounds.
 */
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using Obfuscation = System.Reflection.ObfuscationAttribute;

namespace zaldaNia.Graph.Styles
{
  [Obfuscation(Exclude = true, ApplyToMembers = false)]
  internal class NoneArrow : DefaultArrow, IArrowVisualCreator, IArrowBoundsProvider
  {
    /// <summary>
    /// Length is always 0, and the fixed scale of 1 passes the base's positive-scale check.
    /// </summary>
    public NoneArrow(double length, double cropLength)
      : base(0.0, cropLength, 1.0)
    {
    }

    public Visual CreateVisual(IArrowContext context)
    {
      return null;
    }

    public Visual UpdateVisual(IArrowContext context, Visual oldVisual)
    {
      return null;
    }

    public override IArrowVisualCreator GetVisualCreator(IGraph graph, bool atSource, PointD anchor,
                                                                PointD direction)
    {
      return this;
    }

    public override IArrowBoundsProvider GetBoundsProvider(IGraph graph, bool atSource,
                                                                  PointD anchor, PointD direction)
    {
      return this;
    }

    public RectD GetBounds(IGraphObjectHitTester context)
    {
      return RectD.Empty;
    }
  }
}
