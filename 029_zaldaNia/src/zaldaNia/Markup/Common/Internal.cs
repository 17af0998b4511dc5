/*
 * Holds small helper types that GraphML reading fills in: three Bezier segment records that replay
 * onto a GeneralPath through IBezierSegment.Apply, a holder for a single content object, and a
 * settings record that moves node, group node and edge defaults into and out of an
 * IGraphSettingsContext. The segment types only store points until Apply is called. Each Apply
 * extends the path from its current end, so segments must be applied in path order.
 */
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.GraphML;

namespace zaldaNia.Markup.Common
{
	/// <summary>
	/// Internal class used for deserializing a QuadTo-BezierSegment.
	/// </summary>
	[GraphML(Name = "QuadTo"), Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class QuadTo : IBezierSegment
	{
		/// <summary>
		/// End point of the quadratic curve.
		/// </summary>
		private PointD point;
		/// <summary>
		/// The single control point, which GeneralPath.QuadTo takes before the end point.
		/// </summary>
		private PointD controlPoint;

		[GraphML(Name = "Point"), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public PointD Point
		{
			get { return this.point; }
			set { this.point = value; }
		}

		[GraphML(Name = "ControlPoint"), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public PointD ControlPoint
		{
			get { return this.controlPoint; }
			set { this.controlPoint = value; }
		}

		void IBezierSegment.Apply(GeneralPath path)
		{
			// The argument order is control point, then end point, which is the reverse of the
			// order the properties are declared in.
			path.QuadTo(controlPoint.X, controlPoint.Y, point.X, point.Y);
		}
	}

	/// <summary>
	/// Internal class used for deserializing a CubicTo-BezierSegment.
	/// </summary>
	[GraphML(Name = "CubicTo"), Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class CubicTo : IBezierSegment
	{
		private PointD point;
		/// <summary>
		/// Backs the ControlPoint1 property, so the field name and the GraphML name differ.
		/// </summary>
		private PointD controlPoint;
		private PointD controlPoint2;

		[GraphML(Name = "Point"), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public PointD Point
		{
			get { return this.point; }
			set { this.point = value; }
		}

		[GraphML(Name = "ControlPoint2"), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public PointD ControlPoint2
		{
			get { return this.controlPoint2; }
			set { this.controlPoint2 = value; }
		}

		[GraphML(Name = "ControlPoint1"), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public PointD ControlPoint1
		{
			get { return this.controlPoint; }
			set { this.controlPoint = value; }
		}

		void IBezierSegment.Apply(GeneralPath path)
		{
			// The order is control point 1, then control point 2, then the end point. Swapping the
			// two control points gives a different curve shape.
			path.CubicTo(controlPoint.X, controlPoint.Y, controlPoint2.X, controlPoint2.Y, point.X, point.Y);
		}
	}

	/// <summary>
	/// Internal class used for deserializing a Close-BezierSegment.
	/// </summary>
	[GraphML(Name = "Close"), Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class Close : IBezierSegment
	{
		void IBezierSegment.Apply(GeneralPath path)
		{
			// Close carries no data; applying it only closes the current figure of the path.
			path.Close();
		}
	}

	/// <summary>
	/// Internal class used for wrapping an arbitrary content object.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never), Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false), ContentProperty("Wrappee")]
	public class Wrapper
	{
		/// <summary>
		/// Because ContentProperty names this property, content placed directly inside a Wrapper
		/// element in markup is assigned here.
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public object Wrappee { get; set; }
	}

	/// <summary>
	/// Internal class for deserializing style and style property updates.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	[GraphML(Name = "GraphSettings"), Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
	public class GraphSettings
	{
		[GraphML(Name = "NodeDefaults"), DefaultValue(null), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public NodeStyleDefaultsCollection? NodeDefaults { get; set; }
		[GraphML(Name = "GroupNodeDefaults"), DefaultValue(null), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public NodeStyleDefaultsCollection? GroupNodeDefaults { get; set; }
		[GraphML(Name = "EdgeDefaults"), DefaultValue(null), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public EdgeStyleDefaultsCollection? EdgeDefaults { get; set; }
		/// <summary>
		/// The getter always returns true and the setter discards its value, so a stored false has
		/// no effect after loading.
		/// </summary>
		[GraphML(Name = "UsePortCandidateProviders"), DefaultValue(true), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
#pragma warning disable CA1822 // Mark members as static
		public bool UsePortCandidateProviders { get => true; set { } }
#pragma warning restore CA1822 // Mark members as static

		/// <summary>
		/// Only the collections that were read are copied. For any collection that is still null,
		/// the context keeps its current default.
		/// </summary>
		public virtual void Initialize(IGraphSettingsContext context)
		{
			if (NodeDefaults != null)
			{
				context.NodeDefaults = NodeDefaults;
			}
			if (EdgeDefaults != null)
			{
				context.EdgeDefaults = EdgeDefaults;
			}
			if (GroupNodeDefaults != null)
			{
				context.GroupNodeDefaults = GroupNodeDefaults;
			}
		}

		/// <summary>
		/// Unlike Initialize, this copies all three collections without checks, so a null in the
		/// context becomes a null here.
		/// </summary>
		public virtual void Update(IGraphSettingsContext context)
		{
			NodeDefaults = context.NodeDefaults;
			EdgeDefaults = context.EdgeDefaults;
			GroupNodeDefaults = context.GroupNodeDefaults;
		}
	}
}
