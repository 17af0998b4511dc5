using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Geometry;

namespace zxGs;

/// <summary>
/// A polygon in world coordinates that is projected, scaled by resolution and rendered as an image.
/// </summary>
public class ProjectedImageRegion
{
	public ProjectedImageRegion(RectD bounds, double resolution = 1)
	{
		worldPoints = new[] {bounds.TopLeft, bounds.TopRight, bounds.BottomRight, bounds.BottomLeft};
		this.resolution = resolution;
	}

	public ProjectedImageRegion([Fxfb] IEnumerable<PointD> worldPoints, double resolution = 1)
	{
		if (worldPoints == null)
		{
			throw new ArgumentNullException();
		}

		this.worldPoints = worldPoints;
		this.resolution = resolution;
	}

	/// <summary>
	/// Resolution stays 1 here because the field initializer is not overridden.
	/// </summary>
	public ProjectedImageRegion(params PointD[] worldPoints)
	{
		WorldPoints = worldPoints;
	}

	/// <summary>
	/// Gets the smallest rectangle in world coordinates that contains
	/// all points in <see cref="WorldPoints"/>, or sets the points to the corners of a rectangle.
	/// </summary>
	public virtual RectD WorldBounds
	{
		// Bounds are taken before projection, unlike the pixel size and origin.
		get => GetBounds(WorldPoints, false);
		set => WorldPoints = new[] {value.TopLeft, value.TopRight, value.BottomRight, value.BottomLeft};
	}

	/// <summary>
	/// The points that define the region in world coordinates.
	/// </summary>
	[Fxfb]
	public IEnumerable<PointD> WorldPoints
	{
		get => worldPoints;
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException();
			}

			worldPoints = value;
		}
	}

	/// <summary>
	/// The resolution of the image in pixel per world coordinate. 
	/// </summary>
	/// <value>The resolution in pixel per unit. The value must be greater than zero.</value>
	/// <remarks>The default value is 1.</remarks>
	[DefaultValue(1d)]
	public double Resolution
	{
		get => resolution;
		set
		{
			// Written as a negated comparison so NaN is rejected as well as zero and negatives.
			if (!(value > 0))
			{
				throw new ArgumentOutOfRangeException("value", "value must be greater than 0");
			}

			resolution = value;
		}
	}

	/// <summary>
	/// A constant zoom factor at which the image should be rendered.
	/// </summary>
	/// <value>The zoom factor. Must be greater than zero. The default zoom is 1.</value>
	[DefaultValue(1d)]
	public double Zoom
	{
		get => zoom;
		set
		{
			if (!(value > 0))
			{
				throw new ArgumentOutOfRangeException("value", "value must be greater than 0");
			}

			zoom = value;
		}
	}

	/// <summary>
	/// The projection applied to the world points.
	/// </summary>
	/// <value>The projection transformation. It must not have a translation component.</value>
	[Fxfb]
	public Transform Projection
	{
		get => projection;
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException();
			}

			// A translation would shift the region away from the origin given by GetOrigin.
			if (!CanvasControl.cxIb(value))
			{
				throw new ArgumentException(
					"The projection must not have a translation component");
			}

			projection = value;
		}
	}

	/// <summary>
	/// The Insets for the image.
	/// </summary>
	public InsetsD Insets
	{
		get => insets;
		set => insets = value;
	}

	public int PixelWidth
	{
		get
		{
			var bounds = GetBounds(WorldPoints);
			// Example: resolution 2, projected width 10.3 and insets 4 give ceiling(24.6) = 25
			// pixels.
			return (int) Math.Ceiling(Resolution*bounds.Width + Insets.HorizontalInsets);
		}
	}

	public int PixelHeight
	{
		get
		{
			var bounds = GetBounds(WorldPoints);
			return (int) Math.Ceiling(Resolution*bounds.Height + Insets.VerticalInsets);
		}
	}

	public double GetRelativeX(double x)
	{
		var bounds = GetBounds(WorldPoints);
		// Width comes from the projected bounds, so x is read in projected units.
		return x/bounds.Width;
	}

	public double GetRelativeY(double y)
	{
		var bounds = GetBounds(WorldPoints);
		return y/bounds.Height;
	}

	/// <summary>
	/// Returns the transformation to be used to paint images.
	/// </summary>
	[Fxfb]
	   public virtual BxAn CreateTransformation([Fxfb] CanvasControl canvas)
	{
		var scaleTransform = GetScaleTransform();
		var transforms = GetTransforms();
		var inverseScaling = (Transform)scaleTransform.Inverse;
		var inverseTransforms = (Transform)transforms.Inverse;
		// Only the clip's bounding box is kept, which is the same rectangle the clip geometry was
		// built from.
		var clip = GetClip().Bounds;
		return new ProjectionContext(canvas, inverseScaling, transforms, inverseTransforms, Projection, Zoom, (RectD)clip, this);
	}

	private RectD GetBounds(IEnumerable<PointD> points, bool projected = true)
	{
		var bounds = RectD.Empty;
		using var enumerator = points.GetEnumerator();
		while (enumerator.MoveNext())
		{
			var current = enumerator.Current;
			if (projected)
			{
				bounds += (PointD)Projection.Transform(current);
			}
			else
			{
				bounds += current;
			}
		}

		return bounds;
	}

	/// <summary>
	/// Calculates the rectangle that contains all world points after the internal
	/// transformations and maps it back to world coordinates.
	/// </summary>
	/// <returns>
	/// The clip geometry in world coordinates.
	/// </returns>
	[Fxfb]
	   public virtual Geometry GetClip()
	{
		var transforms = GetTransforms();
		// Corners of the transformed bounding box are mapped back, so a non-axis-aligned
		// projection gives a parallelogram in world coordinates.
		var generalTransform = transforms.Inverse;
		var rect = RectD.Empty;
		foreach (var point in WorldPoints)
		{
			var point2 = (PointD)transforms.Transform(point);
			rect += point2;
		}

		var pathSegmentCollection = new PathSegmentCollection();
		pathSegmentCollection.Add(new LineSegment(generalTransform.Transform(rect.TopRight), true));
		pathSegmentCollection.Add(new LineSegment(generalTransform.Transform(rect.BottomRight), true));
		pathSegmentCollection.Add(new LineSegment(generalTransform.Transform(rect.BottomLeft), true));
		var pathGeometry = new PathGeometry();
		var pathFigureCollection = new PathFigureCollection();
		pathFigureCollection.Add(new PathFigure
		{
			StartPoint = generalTransform.Transform(rect.TopLeft),
			Segments = pathSegmentCollection,
		});
		pathGeometry.Figures = pathFigureCollection;
		return pathGeometry;
	}

	/// <summary>
	/// Gets the internal transformation that applies only translation and scale.
	/// </summary>
	[Fxfb]
	public MatrixTransform GetScaleTransform()
	{
		var origin = GetOrigin();
		// Scales by resolution and moves the origin to zero: origin (5, 3) at resolution 2 gives
		// offset (-10, -6).
		var matrixTransform = new MatrixTransform(
			resolution, 
			0.0,
			0.0,
			resolution,
			-origin.X*resolution,
			-origin.Y*resolution);
		// Freezing lets the transform be shared and used across threads in WPF.
		matrixTransform.Freeze();
		return matrixTransform;
	}

	/// <summary>
	/// Gets all internal transformations.
	/// </summary>
	[Fxfb]
	TransformGroup GetTransforms()
	{
		var transformGroup = new TransformGroup();
		// Scaling is applied before the projection, so the projection acts on pixel coordinates.
		transformGroup.Children.Add(GetScaleTransform());
		transformGroup.Children.Add(Projection);
		// The frozen copy means later changes to Projection do not alter transforms already
		// returned.
		return (TransformGroup)transformGroup.GetAsFrozen();
	}

	/// <summary>
	/// Gets the world point that is mapped to the top left corner of the projected bounds.
	/// </summary>
	private PointD GetOrigin()
	{
		var bounds = GetBounds(WorldPoints);
		// Falls back to the origin when wxrm fails, for instance when there are no points.
		if (!bounds.wxrm())
		{
			return PointD.Origin;
		}

		var topLeft = bounds.TopLeft;
		// The projected top-left corner is mapped back to world space so that scaling and
		// projection together send it to the top-left.
		return (PointD)Projection.Inverse.Transform(topLeft);
	}

	private IEnumerable<PointD> worldPoints;
	private double resolution = 1;
	private double zoom = 1;
	private InsetsD insets = new InsetsD(0, 0, 0, 0);
	private Transform projection = TransformFactory.Identity;
}
