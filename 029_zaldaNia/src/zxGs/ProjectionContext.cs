/*
 * Holds the canvas, the transforms, the zoom and the clip rectangle built for painting a
 * ProjectedImageRegion. It maps points with these stored transforms, and its Lookup answers
 * requests for the canvas, the region and a shared EVep instance. All values are set once in the
 * constructor through private setters.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Geometry;

namespace zxGs;

internal class ProjectionContext : BxAn, rxOl, VxaX
{
	private readonly ProjectedImageRegion region;
	private readonly Transform transforms;
	private EVep lookupService;

	public ProjectionContext(
		[Fxfb] CanvasControl canvas,
		Transform inverseScaling,
		Transform transforms,
		Transform inverseTransforms,
		Transform projection,
		double zoom,
		RectD clip,
		ProjectedImageRegion region)
	{
		SetCanvas(canvas);
		this.transforms = transforms;
		SetInverseScaling(inverseScaling);
		SetInverseTransforms(inverseTransforms);
		SetProjection(projection);
		SetZoom(zoom);
		SetClip(clip);
		this.region = region;
	}

	public Transform E05H()
	{
		return projection;
	}

	private void SetProjection(Transform value)
	{
		projection = value;
	}

	public PointD r05J(PointD point)
	{
		return (PointD)transforms.Transform(point);
	}

	/// <summary>
	/// Inverting the stored inverse scaling gives the scale transform back, so points are mapped
	/// with the region's resolution scaling.
	/// </summary>
	public PointD L051(PointD point)
	{
		return (PointD)b05i().Inverse.Transform(point);
	}

	public PointD r05k(PointD point)
	{
		return (PointD)E05H().Transform(point);
	}

	public Transform b05i()
	{
		return inverseScaling;
	}

	private void SetInverseScaling(Transform value)
	{
		inverseScaling = value;
	}

	public Transform b05v()
	{
		return inverseTransforms;
	}

	private void SetInverseTransforms(Transform value)
	{
		inverseTransforms = value;
	}

	public RectD u05N()
	{
		return clip;
	}

	private void SetClip(RectD value)
	{
		clip = value;
	}

	public double j0yN()
	{
		return zoom;
	}

	private void SetZoom(double value)
	{
		zoom = value;
	}

	public double a0yi()
	{
		// The canvas hit-test radius is divided by the zoom. For example, a radius of 3 at zoom 2
		// gives 1.5.
		return P0yI().HitTestRadius / j0yN();
	}

	public CanvasControl P0yI()
	{
		return canvas;
	}

	private void SetCanvas(CanvasControl value)
	{
		canvas = value;
	}

	public object Lookup(System.Type type)
	{
		if (type == typeof(CanvasControl))
		{
			return P0yI();
		}

		// A null region falls through to the final return null.
		if (type == typeof(ProjectedImageRegion) && region != null)
		{
			return region;
		}

		// The EVep instance is created on the first JVME request and reused after that.
		if (type == typeof(JVME))
		{
			if (lookupService == null)
			{
				lookupService = new EVep();
			}

			return lookupService;
		}

		if (type == typeof(UVMc))
		{
			// A UVMc request returns the same instance, but only after a JVME request has created
			// it. Before that it returns null.
			return lookupService;
		}

		return null;
	}

	private Transform projection, inverseScaling, inverseTransforms;
	private RectD clip;
	private double zoom;
	private CanvasControl canvas;
}
