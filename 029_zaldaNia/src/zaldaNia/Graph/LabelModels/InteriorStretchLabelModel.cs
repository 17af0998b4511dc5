using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.GraphML;
using zaldaNia.Markup.Common;
using zaldaNia.Utils;

namespace zaldaNia.Graph.LabelModels
{
	/// <summary>
	/// Label model that places labels at interior positions inside the bounds of a node.
	/// </summary>
	[GraphML(Name = "InteriorStretchLabelModel"), Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
	public class InteriorStretchLabelModel : ILabelModel, IContext, ILabelModelParameterProvider
	{
		/// <summary>
		/// Defines possible label positions for <see cref="InteriorStretchLabelModel"/>.
		/// </summary>
		[GraphML(Name = "InteriorStretchLabelModelPosition"), Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
		public enum Position
		{
			/// <summary>
			/// Places labels on the top inside edge of the node.
			/// </summary>
			[GraphML(Name = "North"), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
			North,
			/// <summary>
			/// Places labels on the right inside edge of the node.
			/// </summary>
			[GraphML(Name = "East"), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
			East,
			/// <summary>
			/// Places labels on the bottom inside edge of the node.
			/// </summary>
			[GraphML(Name = "South"), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
			South,
			/// <summary>
			/// Places labels on the left inside edge of the node.
			/// </summary>
			[GraphML(Name = "West"), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
			West,
			/// <summary>
			/// Places labels at the center of the node.
			/// </summary>
			[GraphML(Name = "Center"), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
			Center,
			/// <summary>
			/// Places labels at the center of the node, with the label facing the top of the node.
			/// </summary>
			[GraphML(Name = "CenterHorizontal"), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
			CenterHorizontal,
			/// <summary>
			/// Places labels at the center of the node, with the label facing the right of the node.
			/// </summary>
			[GraphML(Name = "CenterVertical"), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
			CenterVertical
		}

		#region North, East, South, West, Center

		/// <summary>
		/// Shared parameter instance for placing a label on the top inside edge of the node.
		/// </summary>
		[GraphML(Name = "North"), Nonnull]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly ILabelModelParameter North;

		/// <summary>
		/// Shared parameter instance for placing a label on the right inside edge of the node.
		/// </summary>
		[GraphML(Name = "East"), Nonnull]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly ILabelModelParameter East;

		/// <summary>
		/// Shared parameter instance for placing a label on the bottom inside edge of the node.
		/// </summary>
		[GraphML(Name = "South"), Nonnull]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly ILabelModelParameter South;

		/// <summary>
		/// Shared parameter instance for placing a label on the left inside edge of the node.
		/// </summary>
		[GraphML(Name = "West"), Nonnull]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly ILabelModelParameter West;

		/// <summary>
		/// Shared parameter instance for centering a label in the node bounds.
		/// </summary>
		[GraphML(Name = "Center"), Nonnull]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly ILabelModelParameter Center;

		/// <summary>
		/// Shared parameter for placing a label at the center of the node, with the label facing the top of the node.
		/// </summary>
		[GraphML(Name = "CenterHorizontal"), Nonnull]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly ILabelModelParameter CenterHorizontal;

		/// <summary>
		/// Shared parameter for placing a label at the center of the node, with the label facing the right of the node.
		/// </summary>
		[GraphML(Name = "CenterVertical"), Nonnull]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly ILabelModelParameter CenterVertical;
		#endregion

		#region Instance initialization

		/// <summary>
		/// Every shared parameter is bound to one read-only SharedModel. Because of this, the
		/// public static parameters cannot have their insets changed through Model.
		/// </summary>
		static InteriorStretchLabelModel()
		{
			SharedModel sharedModel = new SharedModel();
			North = new Parameter(sharedModel, Position.North);
			East = new Parameter(sharedModel, Position.East);
			South = new Parameter(sharedModel, Position.South);
			West = new Parameter(sharedModel, Position.West);
			Center = new Parameter(sharedModel, Position.Center);
			CenterHorizontal = new Parameter(sharedModel, Position.CenterHorizontal);
			CenterVertical = new Parameter(sharedModel, Position.CenterVertical);
		}

		/// <summary>
		/// Creates a new instance of this label model.
		/// </summary>
		public InteriorStretchLabelModel()
		{
			//nothing
		}
		#endregion

		/// <summary>
		/// The space kept between the node's layout and the band each label occupies. It is
		/// subtracted on both relevant sides of every placement.
		/// </summary>
		private InsetsD insets;
		/// <summary>
		/// Gets or sets space between stretch boundary and node geometry.
		/// </summary>
		/// <value>The default value is <see cref="P:zaldaNia.Geometry.InsetsD.ZERO"/>.</value>
		[GraphML(Name = "Insets"), DefaultValue(typeof(InsetsD), "0"), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public virtual InsetsD Insets
		{
			get => insets;
			set => insets = value;
		}

		/// <summary>
		/// Accepts only this model's Parameter type; any other parameter throws
		/// InvalidCastException. The label height is capped at the inner node height. For example,
		/// with a layout of (0,0,100,50), zero insets and a preferred height of 20, North gives an
		/// anchor at (0,20), a width of 100, a height of 20 and an up vector of (0,-1), so the
		/// label covers y from 0 to 20.
		/// </summary>
		public IOrientedRectangle GetGeometry(ILabel label, ILabelModelParameter param)
		{
			Parameter p = (Parameter)param;
			// Labels owned by anything other than a node get OrientedRectangle.EMPTY.
			if (label!.Owner is INode node)
			{
				IRectangle layout = node.Layout;
				double h = Math.Min(label.PreferredSize.Height, layout.Height - (insets.Bottom + insets.Top));
				switch (p.position)
				{
					case Position.North:
						// The anchor is the bottom-left corner of an upright rectangle, so it sits
						// h below the top inset.
						return new OrientedRectangle(layout.X + insets.Left, layout.Y + h + insets.Top, layout.Width - (insets.Left + insets.Right), h, 0, -1);
					case Position.East:
						// The up vector (1,0) turns the label so it reads downward. Its length is
						// the inner height of the node, measured from the top inset.
						return new OrientedRectangle(layout.X + layout.Width - h - insets.Right, layout.Y + insets.Top, layout.Height - (insets.Top + insets.Bottom), h, 1, 0);
					case Position.South:
						return new OrientedRectangle(layout.X + insets.Left, layout.Y + layout.Height - insets.Bottom, layout.Width - (insets.Left + insets.Right), System.Math.Min(h, layout.Height - (insets.Bottom + insets.Top)), 0, -1);
					case Position.West:
						// The up vector (-1,0) turns the label so it reads upward. The anchor sits
						// at the bottom and h to the right of the left inset.
						return new OrientedRectangle(layout.X + h + insets.Left, layout.Y + layout.Height - insets.Bottom, layout.Height - (insets.Top + insets.Bottom), h, -1, 0);
					case Position.CenterHorizontal:
						// Vertically centred: the anchor's y is the midpoint plus half of h. With
						// a height of 50 and h of 20, that is Y + 35.
						return new OrientedRectangle(layout.X + insets.Left, layout.Y + (layout.Height + h) / 2, layout.Width - (insets.Left + insets.Right), h, 0, -1);
					case Position.CenterVertical:
						return new OrientedRectangle(layout.X + (layout.Width + h) / 2, layout.Y + layout.Height - insets.Bottom, layout.Height - (insets.Top + insets.Bottom), h, -1, 0);
					default:
						// Center and any unknown position fill the whole inner area, ignoring the
						// label's preferred height.
						return new OrientedRectangle(layout.X + insets.Left, layout.Y + layout.Height - insets.Bottom, layout.Width - (insets.Left + insets.Right), layout.Height - (insets.Top + insets.Bottom), 0, -1);
				}
			}
			return OrientedRectangle.EMPTY;
		}

		public ILabelModelParameter CreateDefaultParameter()
		{
			// Each call returns a new North parameter bound to this instance, not the shared
			// static North.
			return new Parameter(this, Position.North);
		}

		public virtual IContext GetContext(ILabel label, ILabelModelParameter param)
		{
			// Candidate descriptors are supplied only for parameters created by this very model
			// instance.
			return param.Model == this ? LabelCandidateDescriptor.DEFAULT : LookupDecorator.Empty;
		}

		/// <summary>
		/// Gets a parameter that can be used with this instance of the <see cref="InteriorStretchLabelModel"/>.
		/// </summary>
		/// <param name="position">The position.</param>
		/// <returns>
		/// A parameter instance with the given placement.
		/// </returns>
		[Nonnull]
		public virtual ILabelModelParameter CreateParameter(Position position)
		{
			return new Parameter(this, position);
		}

		/// <summary>
		/// Exposes the providers that let node layout reserve room for labels stretched along the
		/// node's sides.
		/// </summary>
		public virtual object? Lookup(Type type)
		{
			if (type == typeof(ILabelModelParameterProvider))
			{
				return this;
			}
			if (type == typeof(ILabelPositionHandler))
			{
				return DefaultLabelPositionHandler.Instance;
			}
			if (type == typeof(ILabelInsetsProvider))
			{
				return LabelInsetsProvider.Instance;
			}
			if (type == typeof(ILabelSizeProvider))
			{
				return LabelSizeProvider.Instance;
			}
			return null;
		}

		/// <summary>
		/// The model argument must be an InteriorStretchLabelModel, or the cast throws. Each call
		/// yields seven parameters, one for every position.
		/// </summary>
		public virtual IEnumerable<ILabelModelParameter> GetParameters(ILabel label, ILabelModel model)
		{
			InteriorStretchLabelModel intStretchModel = (InteriorStretchLabelModel)model;
			List<ILabelModelParameter> parameters = new List<ILabelModelParameter>();
			parameters.Add(intStretchModel.CreateParameter(Position.North));
			parameters.Add(intStretchModel.CreateParameter(Position.South));
			parameters.Add(intStretchModel.CreateParameter(Position.East));
			parameters.Add(intStretchModel.CreateParameter(Position.West));
			parameters.Add(intStretchModel.CreateParameter(Position.Center));
			parameters.Add(intStretchModel.CreateParameter(Position.CenterHorizontal));
			parameters.Add(intStretchModel.CreateParameter(Position.CenterVertical));
			return parameters;
		}

		/// <summary>
		/// Only the four side positions claim a margin, equal to the label height plus the matching
		/// inset. For example, a height of 20 with a top inset of 5 gives a top margin of 25 for
		/// North.
		/// </summary>
		public virtual InsetsD GetInsets([Nonnull] ILabel label, [Nonnull] ILabelModelParameter layoutParameter)
		{
			if (layoutParameter is Parameter param)
			{
				double height = label.PreferredSize.Height;
				switch (param.position)
				{
					case Position.North:
						return new InsetsD(0, height + insets.Top, 0, 0);
					case Position.East:
						return new InsetsD(0, 0, height + insets.Right, 0);
					case Position.South:
						return new InsetsD(0, 0, 0, height + insets.Bottom);
					case Position.West:
						return new InsetsD(height + insets.Left, 0, 0, 0);
				}
				//default for Center, CenterHorizontal and CenterVertical:
				return InsetsD.ZERO;
			}
			return InsetsD.ZERO;
		}

		public virtual SizeD GetLabelSize([Nonnull] ILabel label, [Nonnull] ILabelModelParameter layoutParameter)
		{
			if (layoutParameter is Parameter param)
			{
				SizeD labelPreferredSize = label.PreferredSize;
				double labelHeight = labelPreferredSize.Height;
				double labelWidth = labelPreferredSize.Width;
				switch (param.position)
				{
					case Position.West:
					case Position.East:
					case Position.CenterVertical:
					{
						// The vertical placements are rotated, so the label's height becomes the
						// width it needs and its width becomes the height it needs.
						return new SizeD(labelHeight + insets.Left + insets.Right, labelWidth + insets.Top + insets.Bottom);
					}

					case Position.North:
					case Position.South:
					case Position.Center:
					case Position.CenterHorizontal:
					default:
					{
						return new SizeD(labelWidth + insets.Left + insets.Right, labelHeight + insets.Top + insets.Bottom);
					}
				}
			}
			//default for unknown layout parameters, means no additional insets
			return new SizeD(0, 0);
		}

		/// <summary>
		/// Internal singleton instance used for shared instances that must not be changed.
		/// </summary>
		[DisplayName("InteriorStretchLabelModel")]
		private class SharedModel : InteriorStretchLabelModel
		{
			/// <summary>
			/// The shared instance must stay at zero insets because the public static parameters
			/// depend on it.
			/// </summary>
			public override InsetsD Insets
			{
				get => base.Insets;
				set => throw new System.InvalidOperationException("Cannot change the insets of the shared static instance.");
			}

			/// <summary>
			/// Returns the existing static parameter instead of allocating a new one, so parameters
			/// of the shared model can be compared by reference.
			/// </summary>
			public override ILabelModelParameter CreateParameter(Position position)
			{
				switch (position)
				{
					case Position.West:
						return West;
					case Position.South:
						return South;
					case Position.North:
						return North;
					case Position.CenterVertical:
						return CenterVertical;
					case Position.CenterHorizontal:
						return CenterHorizontal;
					case Position.East:
						return East;
					default:
						// Center also serves as the fallback for any undefined position value.
						return Center;
				}
			}
		}

		/// <summary>
		/// A parameter instance for this label model.
		/// </summary>
		[SingletonSerialization(ContainerTypes = new[] { typeof(InteriorStretchLabelModel) })]
		private class Parameter : ILabelModelParameter, ICloneable, IMarkupExtensionConverter
		{
			// The model the parameter belongs to. It may be the shared model or a user-created
			// one.
			private readonly InteriorStretchLabelModel owner;

			internal readonly Position position;


			public Parameter(InteriorStretchLabelModel owner, Position position)
			{
				this.owner = owner;
				this.position = position;
			}

			public ILabelModel Model => owner;

			public bool Supports(ILabel label)
			{
				return label.Owner is INode;
			}

			// Parameters are immutable, so a clone can be the same object.
			public object Clone()
			{
				return this;
			}

			bool IMarkupExtensionConverter.CanConvertFrom(IWriteContext context, object value)
			{
				return true;
			}

			// When writing, the position and owning model are emitted as a markup extension so
			// they can be recreated on load.
			MarkupExtension IMarkupExtensionConverter.ConvertFrom(IWriteContext context, object value)
			{
				return new InteriorStretchLabelModelParameterExtension(position, owner);
			}
		}

		private class LabelInsetsProvider : ILabelInsetsProvider
		{
			internal static readonly ILabelInsetsProvider Instance = new LabelInsetsProvider();

			/// <summary>
			/// Adds up the margins of every label that uses this model. Labels from other models
			/// are skipped, and a node without such labels gets zero.
			/// </summary>
			public InsetsD GetLabelInsets(INode node)
			{
				InsetsD result = InsetsD.ZERO;
				foreach (ILabel label in node.Labels)
				{
					if (label.LayoutParameter.Model is not InteriorStretchLabelModel model)
					{
						continue;
					}
					InsetsD labelInsets = model.GetInsets(label, label.LayoutParameter);
					result = result + labelInsets;
				}
				return result;
			}
		}

		private class LabelSizeProvider : ILabelSizeProvider
		{
			internal static readonly ILabelSizeProvider Instance = new LabelSizeProvider();

			/// <summary>
			/// Takes the per-dimension maximum rather than the sum, so the largest label's
			/// requirement decides each axis.
			/// </summary>
			public SizeD GetLabelSize(INode node)
			{
				SizeD result = SizeD.Zero;
				foreach (ILabel label in node.Labels)
				{
					if (label.LayoutParameter.Model is not InteriorStretchLabelModel model)
					{
						continue;
					}
					SizeD labelSize = model.GetLabelSize(label, label.LayoutParameter);
					result = SizeD.Max(result, labelSize);
				}
				return result;
			}

			/// <summary>
			/// There is no upper limit and no protected area; only the minimum size is constrained.
			/// </summary>
			public SizeD GetMaximumSize(INode node)
			{
				return SizeD.Infinite;
			}

			public RectD GetProtectedArea(INode node)
			{
				return RectD.Empty;
			}
		}
	}
}
