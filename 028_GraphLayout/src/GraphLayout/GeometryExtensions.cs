using AlgorithmCore;
using GraphCore;

namespace GraphLayout
{
/// <summary> Enables to convert from and to types defined in the framework specific layer. </summary>
public static class GeometryExtensions
{
    /// <summary>  Creates an RectD structure that is equivalent with the specified <see cref="AlgorithmCore.GraphBounds"/> rectangle. </summary>
    public static zaldaNia.Geometry.RectD ToRectD([NotNull] this GraphBounds rect)
    {
        return new zaldaNia.Geometry.RectD(rect.X, rect.Y, rect.qSlj(), rect.zSl8());
    }

    /// <summary> Creates an RectD structure that is equivalent with the specified <see cref="AlgorithmCore.ILayoutSize"/> rectangle. </summary>
    public static zaldaNia.Geometry.RectD ToRectDFromBox([NotNull] this ILayoutSize rect)
    {
        return new zaldaNia.Geometry.RectD(rect.iP75(), rect.nP74(), ((LayoutSize) rect).RxR6(), ((LayoutSize) rect).YxRv());
    }

    /// <summary> Creates an InsetsD structure that is equivalent with the specified <see cref="AlgorithmCore.LayoutInsets"/> structure. </summary>
    public static zaldaNia.Geometry.InsetsD ToInsetsD([NotNull] this LayoutInsets insets)
    {
        return new zaldaNia.Geometry.InsetsD(insets.LxRg, insets.kxRV, insets.sxR0, insets.wxRS);
    }

    /// <summary> Creates a SizeD structure that is equivalent with the specified <see cref="AlgorithmCore.LayoutSize"/> structure. </summary>
    public static zaldaNia.Geometry.SizeD ToSizeD([NotNull] this LayoutSize dimension)
    {
        return new zaldaNia.Geometry.SizeD(dimension.RxR6(), dimension.YxRv());
    }

    /// <summary> Creates a PointD structure that is equivalent with the specified <see cref="AlgorithmCore.YwfI"/> structure. </summary>
    public static zaldaNia.Geometry.PointD ToPointD([NotNull] this YwfI point)
    {
        return new zaldaNia.Geometry.PointD(point.X, point.Y);
    }

    /// <summary> Creates a PointD structure that is equivalent with the specified <see cref="AlgorithmCore.LayoutPoint"/> structure. </summary>
    public static zaldaNia.Geometry.PointD ToPointDFromVector([NotNull] this LayoutPoint point)
    {
        return new zaldaNia.Geometry.PointD(point.TxGM(), point.sxGB());
    }

    /// <summary> Creates a PointD structure that is equivalent with the specified <see cref="AlgorithmCore.FxGN"/> structure. </summary>
    public static zaldaNia.Geometry.PointD ToPointDFromFx([NotNull] this FxGN point)
    {
        return new zaldaNia.Geometry.PointD(point.X, point.Y);
    }

    /// <summary> Creates a <see cref="AlgorithmCore.GraphBounds"/> rectangle that is equivalent with the specified RectD structure. </summary>
    [NotNull]
    public static GraphBounds ToSceneRect(this zaldaNia.Geometry.RectD rect)
    {
        return new GraphBounds(rect.X, rect.Y, rect.Width, rect.Height);
    }

    /// <summary> Creates <see cref="AlgorithmCore.ILabelBounds"/> that are equivalent with the specified <see cref="GraphCore.ILabelRectangle"/>. </summary>
    [NotNull]
    public static ILabelBounds ToLabelBox([NotNull] this ILabelRectangle rect)
    {
        // Keeps the anchor and up vector, so a rotated label keeps its orientation.
        return new ILabelBounds(rect.AnchorX, rect.AnchorY, ((ISize) rect).Width, ((ISize) rect).Height, rect.UpX, rect.UpY);
    }

    /// <summary> Creates an <see cref="GraphCore.ILabelRectangle"/> that is equivalent with the specified <see cref="AlgorithmCore.ILabelBounds"/>. </summary>
    [NotNull]
    public static ILabelRectangle ToQxot([NotNull] this ILabelBounds rect)
    {
        return m3lT.W3lm(rect.o0Lo(), rect.U0L4(), rect.qSlj(), rect.zSl8(), rect.H0Lq(), rect.Y0L7());
    }

    /// <summary> Creates an <see cref="AlgorithmCore.ILayoutSize"/> rectangle that is equivalent with the specified RectD structure. </summary>
    [NotNull]
    public static ILayoutSize ToBoxRect(this zaldaNia.Geometry.RectD rect)
    {
        return new ILayoutSize(rect.X, rect.Y, rect.Width, rect.Height);
    }

    /// <summary> Creates a <see cref="AlgorithmCore.LayoutSize"/> structure that is equivalent with the specified SizeD structure. </summary>
    [NotNull]
    public static LayoutSize ToSizeModel(this zaldaNia.Geometry.SizeD size)
    {
        return new LayoutSize(size.Width, size.Height);
    }

    /// <summary> Creates a <see cref="AlgorithmCore.LayoutInsets"/> structure that is equivalent with the specified InsetsD structure. </summary>
    [NotNull]
    public static LayoutInsets ToInsetsModel(this zaldaNia.Geometry.InsetsD insets)
    {
        // The argument order is top, left, bottom, right; this has to match the order ToInsetsD
        // reads the fields back in.
        return new LayoutInsets(insets.Top, insets.Left, insets.Bottom, insets.Right);
    }

    /// <summary> Creates a <see cref="AlgorithmCore.LayoutPoint"/> structure that is equivalent with the specified PointD structure. </summary>
    [NotNull]
    public static LayoutPoint ToPointModel(this zaldaNia.Geometry.PointD point)
    {
        return new LayoutPoint(point.X, point.Y);
    }

    /// <summary> Creates a <see cref="AlgorithmCore.YwfI"/> structure that is equivalent with the specified PointD structure. </summary>
    [NotNull]
    public static YwfI ToPointModelB(this zaldaNia.Geometry.PointD point)
    {
        return new YwfI(point.X, point.Y);
    }

    /// <summary> Creates a <see cref="AlgorithmCore.FxGN"/> structure that is equivalent with the specified PointD structure. </summary>
    [NotNull]
    public static FxGN ToPointModelC(this zaldaNia.Geometry.PointD point)
    {
        return new FxGN(point.X, point.Y);
    }
}
}
