/*
 * Places node ports at a point relative to the node's layout: a ratio of its width and height plus
 * an absolute offset. CreateModelParameter builds such parameters directly, CreateParameter
 * derives one from an absolute location, and GetLocation turns a parameter back into coordinates
 * from the owner node's current layout, so the port follows its node when the node moves or
 * resizes. The static constructor creates the single Instance and nine shared zero-offset
 * parameters: the center, the four side midpoints and the four corners.
 */
using System;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.GraphML;
using zaldaNia.Markup.Common;

namespace zaldaNia.Graph.PortLocationModels
{
	[GraphML(Name = "FreeNodePortLocationModel")]
	[SingletonSerialization]
	[Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
	public sealed class FreeNodePortLocationModel : IPortLocationModel, ILookup
	{
		/// <summary>
		/// Immutable ratio and offset pair: both values are set only in the constructor, which is
		/// why Clone can return the same instance.
		/// </summary>
		[SingletonSerialization(ContainerTypes = new Type[] { typeof(FreeNodePortLocationModel) })]
		private sealed class ParameterImpl : IPortLocationModelParameter, ICloneable, IPropertyDeclaringObject
		{
			private readonly IPortLocationModel portLocationModel;

			public PointD Offset { get; private set; }

			public PointD Ratio { get; private set; }

			public IPortLocationModel PortLocationModel => portLocationModel;

			public ParameterImpl(IPortLocationModel parent, PointD ratio, PointD offset)
			{
				portLocationModel = parent;
				Offset = offset;
				Ratio = ratio;
			}

			public object Clone()
			{
				return this;
			}

			// Only nodes are accepted as owners of ports placed by this parameter.
			public bool IsCompatibleWith(IPortOwner owner)
			{
				return owner is INode;
			}

			bool IPropertyDeclaringObject.CanWriteProperty(PropertyId id, object context)
			{
				return true;
			}

			// Serialization writes the parameter as a markup extension carrying its ratio and
			// offset.
			MarkupExtension IPropertyDeclaringObject.GetMarkupExtension(PropertyId id, object context)
			{
				return new FreeNodePortLocationModelParameterExtension(Ratio, Offset);
			}

			public override string ToString()
			{
				return "FreeNodePortLocation{Ratio=" + Ratio.ToString() + "; Offset=" + Offset.ToString() + "}";
			}
		}

		[SafeForDependencyAnalysis]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[GraphML(Name = "Instance")]
		public static readonly FreeNodePortLocationModel Instance;

		[GraphML(Name = "NodeCenterAnchored")]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[SafeForDependencyAnalysis]
		public static readonly IPortLocationModelParameter NodeCenterAnchored;

		[SafeForDependencyAnalysis]
		[GraphML(Name = "NodeLeftAnchored")]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly IPortLocationModelParameter NodeLeftAnchored;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[SafeForDependencyAnalysis]
		[GraphML(Name = "NodeRightAnchored")]
		public static readonly IPortLocationModelParameter NodeRightAnchored;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[GraphML(Name = "NodeTopAnchored")]
		[SafeForDependencyAnalysis]
		public static readonly IPortLocationModelParameter NodeTopAnchored;

		[GraphML(Name = "NodeBottomAnchored")]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[SafeForDependencyAnalysis]
		public static readonly IPortLocationModelParameter NodeBottomAnchored;

		[GraphML(Name = "NodeTopLeftAnchored")]
		[SafeForDependencyAnalysis]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly IPortLocationModelParameter NodeTopLeftAnchored;

		[SafeForDependencyAnalysis]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[GraphML(Name = "NodeTopRightAnchored")]
		public static readonly IPortLocationModelParameter NodeTopRightAnchored;

		[SafeForDependencyAnalysis]
		[GraphML(Name = "NodeBottomRightAnchored")]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly IPortLocationModelParameter NodeBottomRightAnchored;

		[GraphML(Name = "NodeBottomLeftAnchored")]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[SafeForDependencyAnalysis]
		public static readonly IPortLocationModelParameter NodeBottomLeftAnchored;

		/// <summary>
		/// Instance must be assigned first because every preset parameter is created through it and
		/// keeps it as its model.
		/// </summary>
		static FreeNodePortLocationModel()
		{
			Instance = new FreeNodePortLocationModel();
			NodeCenterAnchored = Instance.CreateModelParameter(new PointD(0.5, 0.5), PointD.Origin);
			NodeLeftAnchored = Instance.CreateModelParameter(new PointD(0.0, 0.5), PointD.Origin);
			NodeRightAnchored = Instance.CreateModelParameter(new PointD(1.0, 0.5), PointD.Origin);
			NodeTopAnchored = Instance.CreateModelParameter(new PointD(0.5, 0.0), PointD.Origin);
			NodeBottomAnchored = Instance.CreateModelParameter(new PointD(0.5, 1.0), PointD.Origin);
			NodeTopLeftAnchored = Instance.CreateModelParameter(PointD.Origin, PointD.Origin);
			NodeTopRightAnchored = Instance.CreateModelParameter(new PointD(1.0, 0.0), PointD.Origin);
			NodeBottomRightAnchored = Instance.CreateModelParameter(new PointD(1.0, 1.0), PointD.Origin);
			NodeBottomLeftAnchored = Instance.CreateModelParameter(new PointD(0.0, 1.0), PointD.Origin);
		}

		public object Lookup(Type type)
		{
			return null;
		}

		public PointD GetLocation(IPort port, IPortLocationModelParameter parameter)
		{
			// The cast throws InvalidCastException for a parameter that this model did not create.
			ParameterImpl impl = (ParameterImpl)parameter;
			PointD offset = impl.Offset;
			PointD ratio = impl.Ratio;
			if (port.Owner is INode node)
			{
				IRectangle layout = node.Layout;
				double x;
				// A ratio counts only along an axis with positive size; otherwise only the offset
				// is added. Example: layout X 10, width 40, ratio X 0.25 and offset X 3 give 10 +
				// 40 × 0.25 + 3 = 23.
				if (layout.Width > 0.0)
				{
					x = layout.X + layout.Width * ratio.X + offset.X;
				}
				else
				{
					x = layout.X + offset.X;
				}
				double y;
				if (layout.Height > 0.0)
				{
					y = layout.Y + layout.Height * ratio.Y + offset.Y;
				}
				else
				{
					y = layout.Y + offset.Y;
				}
				return new PointD(x, y);
			}
			// A port whose owner is not a node is placed at the origin.
			return PointD.Origin;
		}

		[SafeForDependencyAnalysis]
		[Obfuscation(StripAfterObfuscation = false, Exclude = false)]
		public IPortLocationModelParameter CreateModelParameter(PointD ratio, PointD? offset = null)
		{
			// A NaN is rejected because it would carry into every computed location; a missing
			// offset means zero offset.
			if (ratio.HasNaN())
			{
				throw new ArgumentException("The ratio must not contain a NaN value.", "ratios");
			}
			if (!offset.HasValue)
			{
				return new ParameterImpl(this, ratio, PointD.Origin);
			}
			if (offset.Value.HasNaN())
			{
				throw new ArgumentException("The ratio must not contain a NaN value.", "offset");
			}
			return new ParameterImpl(this, ratio, offset.Value);
		}

		[Obfuscation(StripAfterObfuscation = false, Exclude = false)]
		public IPortLocationModelParameter CreateParameter(IPortOwner owner, PointD location)
		{
			if (location.HasNaN())
			{
				throw new ArgumentException("The location must not contain a NaN value.", "location");
			}
			if (owner is INode node)
			{
				RectD bounds = node.Layout.ToRectD();
				double dx = location.X - bounds.X;
				double dy = location.Y - bounds.Y;
				double ratioX = 0.0;
				double ratioY = 0.0;
				double offsetX = 0.0;
				double offsetY = 0.0;
				// Each axis is split into a ratio clamped to 0..1 and an offset for the remainder.
				// Example with bounds X 10 and width 40: location X 30 gives dx 20, ratio 0.5,
				// offset 0; X 70 gives dx 60, ratio 1, offset 20; X 5 gives dx -5, ratio 0, offset
				// -5. GetLocation maps each back to the same X, such as 10 + 40 × 1 + 20 = 70.
				if (bounds.Width > 0.0 && dx > 0.0)
				{
					if (bounds.Width < dx)
					{
						ratioX = 1.0;
						offsetX = dx - bounds.Width;
					}
					else
					{
						ratioX = dx / bounds.Width;
						offsetX = 0.0;
					}
				}
				else
				{
					offsetX = dx;
				}
				if (bounds.Height > 0.0 && dy > 0.0)
				{
					if (bounds.Height < dy)
					{
						ratioY = 1.0;
						offsetY = dy - bounds.Height;
					}
					else
					{
						ratioY = dy / bounds.Height;
						offsetY = 0.0;
					}
				}
				else
				{
					offsetY = dy;
				}
				// An exact center position reuses the shared NodeCenterAnchored parameter instead
				// of creating a new one.
				if (ratioX == 0.5 && ratioY == 0.5 && offsetX == 0.0 && offsetY == 0.0)
				{
					return NodeCenterAnchored;
				}
				return new ParameterImpl(this, new PointD(ratioX, ratioY), new PointD(offsetX, offsetY));
			}
			// Owners that are not nodes also get the center parameter.
			return NodeCenterAnchored;
		}

		[Obfuscation(StripAfterObfuscation = false, Exclude = false)]
		public ILookup GetContext(IPort port, IPortLocationModelParameter param)
		{
			return DelegatingPortLocationModel.CONTEXT;
		}
	}
}
