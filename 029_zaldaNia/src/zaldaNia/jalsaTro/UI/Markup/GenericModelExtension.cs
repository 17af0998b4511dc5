/*
 * These types turn XAML descriptions into label model parameters, and they provide a label model
 * that stretches a node's label along one inner side of the node or across its whole interior.
 * GenericModelExtension gathers parameters, either bare or paired with candidate descriptors, and
 * builds a GenericLabelModel from them. It picks one entry by index as the default.
 * InteriorStretchLabelModel creates a shared instance and its five parameters in its static
 * constructor. Each parameter describes itself as an InteriorStretchLabelModelParameterExtension,
 * and that extension maps a missing model back to the shared instance. Through Lookup the model
 * also exposes node insets and minimum-size providers, which combine the values of every
 * interior-stretch label on a node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Markup;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Markup {
	[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
	[ContentProperty("Parameters")]
	public class GenericModelExtension : MarkupExtension {
		/// <summary>
		/// Fallback parameter: a free anchor at the origin with angle 0. It is used when there are
		/// no entries, when the chosen entry is neither a pair nor a parameter, or when a pair
		/// carries a null parameter.
		/// </summary>
		internal static readonly ILabelModelParameter Absolute = FreeLabelModel.Instance.CreateAnchorParameter(Canvas.Geometry.Structs.PointD.Origin, 0);
		/// <summary>
		/// Index into parameters. A negative or too-large value makes ProvideValue fall back to the
		/// first entry.
		/// </summary>
		private int defaultParameter;

		/// <summary>
		/// Entries may be GenericLabelModelParameterPair or ILabelModelParameter. ProvideValue
		/// treats any other object as Absolute.
		/// </summary>
		private List<object> parameters = new List<object>();

		#region the public members

		public GenericModelExtension() {}

		public GenericModelExtension(ILabelModelParameter defaultParameter) {
			parameters.Add(defaultParameter);
		}

		/// <summary>
		/// The default goes to index 0, so the Default property's default of 0 selects it.
		/// </summary>
		public GenericModelExtension(ILabelModelParameter defaultParameter, List<ILabelModelParameter> parameters) {
			this.parameters.Add(defaultParameter);
			foreach (ILabelModelParameter pair in parameters) {
				this.parameters.Add(pair);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public List<object> Parameters {
			get { return parameters; }
		}

		[DefaultValue(0)]
		public int Default {
			get { return defaultParameter; }
			set { defaultParameter = value; }
		}

		#endregion

		#region implementation details

		/// <summary>
		/// Resolves a default entry, unwraps it into a parameter and descriptor, and builds the
		/// model around it. It then adds every other entry as a candidate. For example, with
		/// entries [A, pair(B, d), "x"] and Default 5, the index is out of range, so A becomes the
		/// default. B is then added with descriptor d, and "x" becomes Absolute and is added too.
		/// </summary>
		public override object ProvideValue(IServiceProvider serviceProvider) {
			object defaultValue;
			if (defaultParameter >= 0 && defaultParameter < parameters.Count) {
				defaultValue = parameters[defaultParameter];
			} else {
				defaultValue = parameters.Count > 0 ? parameters[0] : (object) Absolute;
			}

			ILabelModelParameter model = null;
			ILabelCandidateDescriptor descriptor = null;

			if (defaultValue is GenericLabelModelParameterPair) {
				model = ((GenericLabelModelParameterPair) defaultValue).Parameter;
				descriptor = ((GenericLabelModelParameterPair) defaultValue).Descriptor;
			} else if (defaultValue is ILabelModelParameter) {
				model = (ILabelModelParameter) defaultValue;
			} else {
				model = Absolute;
			}
			// A pair whose Parameter is null falls back to Absolute, and its descriptor is dropped
			// with it.
			if (model == null) {
				model = Absolute;
				descriptor = null;
			}

			GenericLabelModel result = new GenericLabelModel(model, descriptor);

			foreach (object pair in parameters) {
				ILabelModelParameter candidateModel = null;
				ILabelCandidateDescriptor candidateDescriptor = null;

				if (pair is GenericLabelModelParameterPair) {
					candidateModel = ((GenericLabelModelParameterPair) pair).Parameter;
					candidateDescriptor = ((GenericLabelModelParameterPair) pair).Descriptor;
				} else if (pair is ILabelModelParameter) {
					candidateModel = (ILabelModelParameter) pair;
				} else {
					candidateModel = Absolute;
				}
				// The comparison is by reference. The default entry and any duplicate of the same
				// instance are therefore not added twice, and pairs with a null parameter are
				// skipped. If the default itself fell back to Absolute, unknown entries map to
				// Absolute as well and are skipped.
				if ((object) model != candidateModel && candidateModel != null) {
					result.CreateParameter(candidateModel, candidateDescriptor);
				}
			}
			return result;
		}

		#endregion

	}

	[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
	public sealed class GenericLabelModelParameterPair {
		private ILabelModelParameter parameter;
		private ILabelCandidateDescriptor descriptor;

		public ILabelModelParameter Parameter {
			get { return parameter; }
			set { parameter = value; }
		}

		[DefaultValue(null)]
		public ILabelCandidateDescriptor Descriptor {
			get { return descriptor; }
			set { descriptor = value; }
		}
	}

	[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class InteriorStretchLabelModelParameterExtension : MarkupExtension {
		private InteriorStretchLabelModel.Position position;
		/// <summary>
		/// Null stands for the shared instance. ProvideValue resolves it, and so does any model
		/// that is not an InteriorStretchLabelModel.
		/// </summary>
		private ILabelModel model;

		public InteriorStretchLabelModelParameterExtension() {}

		public InteriorStretchLabelModelParameterExtension(InteriorStretchLabelModel.Position position) {
			this.position = position;
		}

		public InteriorStretchLabelModelParameterExtension(InteriorStretchLabelModel.Position position,
		                                                   ILabelModel model) {
			this.position = position;
			// Storing null for the shared instance keeps Model at its declared default of null.
			// ProvideValue maps null back to the shared instance.
			this.model = model == InteriorStretchLabelModel.SharedInstance ? null : model;
		}

		[DefaultValue(InteriorStretchLabelModel.Position.North)]
		public InteriorStretchLabelModel.Position Position {
			get { return position; }
			set { position = value; }
		}

		[DefaultValue(null)]
		public ILabelModel Model {
			get { return model; }
			set { model = value; }
		}

		/// <summary>
		/// On the shared instance, CreateParameter returns the static singletons, so two markup
		/// occurrences of North yield the same object. A custom model instead gets a fresh
		/// parameter bound to itself.
		/// </summary>
		public override object ProvideValue(IServiceProvider serviceProvider) {
			InteriorStretchLabelModel model = this.model as InteriorStretchLabelModel;
			if (model == null) model = InteriorStretchLabelModel.SharedInstance;
			return model.CreateParameter(position);
		}
	}
}

namespace zaldaNia.jalsaTro.UI.LabelModels {
	[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	public class InteriorStretchLabelModel : ILabelModel, ILabelModelParameterProvider {
		[DisplayName("InteriorStretchLabelModel")]
		private class SharedInteriorStretchLabelModel : InteriorStretchLabelModel {
			public override Canvas.Geometry.Structs.InsetsD Insets {
				get { return base.Insets; }
				set { throw new InvalidOperationException("Cannot change the insets of the shared static instance."); }
			}

			public override ILabelModelParameter CreateParameter(Position position) {
				switch (position) {
					case Position.Center:
						return Center;
					case Position.East:
						return East;
					case Position.North:
						return North;
					case Position.South:
						return South;
					case Position.West:
						return West;
				}
				// Reached only for a value outside the enum, which then maps to Center.
				return Center;
			}
		}

		[SingletonSerialization(ContainerTypes = new[] { typeof(InteriorStretchLabelModel) })]
		private class InteriorStretchLabelModelParameter : ILabelModelParameter, IMarkupProvider {
			private readonly InteriorStretchLabelModel model;
			internal readonly Position position;

			public InteriorStretchLabelModelParameter(InteriorStretchLabelModel model, Position position) {
				this.model = model;
				this.position = position;
			}

			public ILabelModel Model {
				get { return model; }
			}

			public bool Supports(ILabel label) {
				// Only labels owned by an INode are supported. For any other owner, GetGeometry
				// returns an empty rectangle.
				return label.Owner is INode;
			}

			public object Clone() {
				// Both fields are readonly, so the same instance is returned instead of a copy.
				return this;
			}

			// Passes the owning model along. The extension's constructor turns the shared instance
			// into null, so the written form leaves out the model for the static parameters.
			MarkupExtension IMarkupProvider.ProvideExtension(ITypeDescriptorContext context) {
				return new Markup.InteriorStretchLabelModelParameterExtension(this.position,
				                                                              (ILabelModel)this.model);
			}
		}

		/// <summary>
		/// Computes the node insets needed to keep content clear of stretched labels. It combines
		/// each interior-stretch label's insets with InsetsD.Plus. For example, a North label of
		/// height 20 on a model with top inset 5 contributes (0, 25, 0, 0).
		/// </summary>
		private class LabelInsetsProvider : IInsetsProvider<INode> {
			internal static readonly IInsetsProvider<INode> Instance = new LabelInsetsProvider();
			public Canvas.Geometry.Structs.InsetsD GetInsets(INode item) {
				Canvas.Geometry.Structs.InsetsD result = Canvas.Geometry.Structs.InsetsD.Empty;
				foreach (ILabel label in item.Labels) {
					InteriorStretchLabelModel candidate = label.LabelModelParameter.Model as InteriorStretchLabelModel;
					// Labels using other models contribute nothing. A node without such labels
					// gets InsetsD.Empty.
					if (candidate == null) continue;
					Canvas.Geometry.Structs.InsetsD insets = candidate.GetParameterInsets(label, label.LabelModelParameter);
					result = result.Plus(insets);
				}
				return result;
			}
		}

		/// <summary>
		/// The minimum node size is the SizeD.Max over all interior-stretch labels, and it starts
		/// at zero. The maximum size is unbounded, and no minimum enclosed area is required.
		/// </summary>
		private class LabelSizeConstraints : Canvas.Input.IItemSizeProvider<INode> {
			internal static readonly Canvas.Input.IItemSizeProvider<INode> Instance = new LabelSizeConstraints();
			public Canvas.Geometry.Structs.SizeD GetMinimumSize(INode item) {
				Canvas.Geometry.Structs.SizeD minimumSize = Canvas.Geometry.Structs.SizeD.Zero;
				foreach (ILabel label in item.Labels) {
					InteriorStretchLabelModel candidate = label.LabelModelParameter.Model as InteriorStretchLabelModel;
					if (candidate == null) continue;
					Canvas.Geometry.Structs.SizeD size = candidate.GetParameterMinimumSize(label, label.LabelModelParameter);
					minimumSize = Canvas.Geometry.Structs.SizeD.Max(minimumSize, size);
				}
				return minimumSize;
			}

			public Canvas.Geometry.Structs.SizeD GetMaximumSize(INode item) {
				return Canvas.Geometry.Structs.SizeD.Infinite;
			}

			public Canvas.Geometry.Structs.RectD GetMinimumEnclosedArea(INode item) {
				return Canvas.Geometry.Structs.RectD.Empty;
			}
		}

		#region the public members

		public InteriorStretchLabelModel() {}

		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ILabelModelParameter North;
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ILabelModelParameter East;
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ILabelModelParameter South;
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ILabelModelParameter West;
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ILabelModelParameter Center;

		/// <summary>
		/// Assigned once in the static constructor, before the five parameters are built. The
		/// markup extensions use it as the fallback model.
		/// </summary>
		internal static InteriorStretchLabelModel SharedInstance;

		/// <summary>
		/// The shared instance must exist first, because every static parameter stores a reference
		/// to it.
		/// </summary>
		static InteriorStretchLabelModel() {
			InteriorStretchLabelModel inst = SharedInstance = new SharedInteriorStretchLabelModel();
			North = new InteriorStretchLabelModelParameter(inst, Position.North);
			East = new InteriorStretchLabelModelParameter(inst, Position.East);
			South = new InteriorStretchLabelModelParameter(inst, Position.South);
			West = new InteriorStretchLabelModelParameter(inst, Position.West);
			Center = new InteriorStretchLabelModelParameter(inst, Position.Center);
		}

		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DefaultValue(typeof(Canvas.Geometry.Structs.InsetsD), "0")]
		public virtual Canvas.Geometry.Structs.InsetsD Insets {
			get { return insets; }
			set { insets = value; }
		}

		/// <summary>
		/// Casts the parameter directly, so a parameter from another model throws
		/// InvalidCastException. The label's thickness is its preferred height, capped to the
		/// node's inner height. For example, with a layout of (0, 0, 100, 50), zero insets and a
		/// label height of 20, North passes (0, 20, 100, 20, 0, -1) and South passes (0, 50, 100,
		/// 20, 0, -1).
		/// </summary>
		public Canvas.Geometry.IOrientedAnchor GetGeometry(ILabelModelParameter parameter, ILabel label) {
			InteriorStretchLabelModelParameter modelParameter = (InteriorStretchLabelModelParameter) parameter;
			if (label.Owner is INode) {
				Canvas.Geometry.IRectangle layout = ((INode) label.Owner).Layout;
				// The cap always uses the vertical interior, layout height minus top and bottom
				// insets. This holds even for East and West, where the thickness runs
				// horizontally.
				double height = Math.Min(label.PreferredSize.Height, layout.Height - (insets.Bottom + insets.Top));
				switch (modelParameter.position) {
					case Position.South:
						return new Canvas.Geometry.OrientedRectangle2(
						                                             layout.X + insets.Left,
						                                             layout.Y + layout.Height - insets.Bottom,
						                                             layout.Width - (insets.Left + insets.Right), height, 0, -1);
					case Position.East:
						// East and West pass the inner height as the rectangle's width and use the
						// vectors (1, 0) and (-1, 0), so the label runs along the vertical side.
						return new Canvas.Geometry.OrientedRectangle2(
						                                             layout.X + layout.Width - height - insets.Right,
						                                             layout.Y + insets.Top,
						                                             layout.Height - (insets.Top + insets.Bottom), height, 1, 0);
					case Position.Center:
					// Center, and any value not listed, fills the whole inset interior of the
					// node.
					default:
						return new Canvas.Geometry.OrientedRectangle2(
						                                             layout.X + insets.Left,
						                                             layout.Y + layout.Height - insets.Bottom,
						                                             layout.Width - (insets.Left + insets.Right),
						                                             layout.Height - (insets.Top + insets.Bottom), 0, -1);
					case Position.West:
						return new Canvas.Geometry.OrientedRectangle2(
						                                             layout.X + height + insets.Left,
						                                             layout.Y + layout.Height - insets.Bottom,
						                                             layout.Height - (insets.Top + insets.Bottom), height, -1, 0);
					case Position.North:
						return new Canvas.Geometry.OrientedRectangle2(
						                                             layout.X + insets.Left,
						                                             layout.Y + height + insets.Top,
						                                             layout.Width - (insets.Left + insets.Right), height, 0, -1);
				}
			}
			return Canvas.Geometry.OrientedRectangle.Empty;
		}

		/// <summary>
		/// Returns a new North parameter bound to this instance, not the shared static North.
		/// </summary>
		public ILabelModelParameter CreateParameter2() {
			return new InteriorStretchLabelModelParameter(this, Position.North);
		}

		public virtual Support.ILookupSource GetContext(ILabel label, ILabelModelParameter parameter) {
			// Parameters that belong to another model get an empty lookup instead of the
			// descriptor lookup.
			if (parameter.Model != this) return Support.Lookups.Empty;
			return LabelCandidateDescriptor.InternalDescriptorLookup;
		}

		public virtual ILabelModelParameter CreateParameter(Position position) {
			return new InteriorStretchLabelModelParameter(this, position);
		}

		/// <summary>
		/// Exposes this model as the parameter provider, along with the static nearest-finder, size
		/// and insets helpers. It returns null for any other type.
		/// </summary>
		public virtual object Lookup(Type type) {
			if (type == typeof(ILabelModelParameterProvider)) {
				return this;
			}
			if (type == typeof(ILabelParameterFactory)) {
				return NearestParameterFinder.Instance;
			}
			if (type == typeof(Canvas.Input.IItemSizeProvider<INode>)) {
				return LabelSizeConstraints.Instance;
			}
			if (type == typeof(IInsetsProvider<INode>)) {
				return LabelInsetsProvider.Instance;
			}
			return null;
		}

		/// <summary>
		/// Casts labelModel, so passing any other model type throws. The five candidates are listed
		/// as North, South, East, West, Center. On the shared instance they are the static
		/// singletons.
		/// </summary>
		public virtual IEnumerable<ILabelModelParameter> GetParameters(ILabel label, ILabelModel labelModel) {
			InteriorStretchLabelModel model = (InteriorStretchLabelModel) labelModel;
			IList<ILabelModelParameter> result =
				new List<ILabelModelParameter>();
			result.Add(model.CreateParameter(Position.North));
			result.Add(model.CreateParameter(Position.South));
			result.Add(model.CreateParameter(Position.East));
			result.Add(model.CreateParameter(Position.West));
			result.Add(model.CreateParameter(Position.Center));
			return result;
		}

		/// <summary>
		/// A side label reserves its preferred height plus the model's inset on that side, and the
		/// other sides get zero. For example, an East label of height 12 with a right inset of 4
		/// gives (0, 0, 16, 0). Center reserves nothing.
		/// </summary>
		public virtual Canvas.Geometry.Structs.InsetsD GetParameterInsets(ILabel label, ILabelModelParameter parameter) {
			if (parameter is InteriorStretchLabelModelParameter) {
				InteriorStretchLabelModelParameter modelParameter = parameter as InteriorStretchLabelModelParameter;
				double additional = label.PreferredSize.Height;
				switch (modelParameter.position) {
					case Position.South:
						return new Canvas.Geometry.Structs.InsetsD(0, 0, 0, additional + insets.Bottom);
					case Position.East:
						return new Canvas.Geometry.Structs.InsetsD(0, 0, additional + insets.Right, 0);
					case Position.Center:
					default:
						return Canvas.Geometry.Structs.InsetsD.Empty;
					case Position.West:
						return new Canvas.Geometry.Structs.InsetsD(additional + insets.Left, 0, 0, 0);
					case Position.North:
						return new Canvas.Geometry.Structs.InsetsD(0, additional + insets.Top, 0, 0);
				}
			}
			return Canvas.Geometry.Structs.InsetsD.Empty;
		}

		/// <summary>
		/// The node must fit the label plus all insets. East and West swap width and height because
		/// the label is turned along a vertical side. For example, a 40×10 label with insets of 2
		/// on every side needs 44×14 for North and 14×44 for West.
		/// </summary>
		public virtual Canvas.Geometry.Structs.SizeD GetParameterMinimumSize(ILabel label, ILabelModelParameter parameter) {
			if (parameter is InteriorStretchLabelModelParameter) {
				InteriorStretchLabelModelParameter modelParameter = parameter as InteriorStretchLabelModelParameter;
				Canvas.Geometry.Structs.SizeD size = label.PreferredSize;
				double height = size.Height;
				double width = size.Width;
				switch (modelParameter.position) {
					case Position.North:
					case Position.South:
					case Position.Center:
					default:
						return new Canvas.Geometry.Structs.SizeD(width + insets.Left + insets.Right, height + insets.Top + insets.Bottom);
					case Position.East:
					case Position.West:
						return new Canvas.Geometry.Structs.SizeD(height + insets.Left + insets.Right, width + insets.Top + insets.Bottom);
				}
			}
			// Parameters of other types impose no minimum size.
			return new Canvas.Geometry.Structs.SizeD(0, 0);
		}

		#endregion

		#region implementation details

		/// <summary>
		/// Backs Insets and starts as all zeros. GetGeometry, GetParameterInsets and
		/// GetParameterMinimumSize read it.
		/// </summary>
		private Canvas.Geometry.Structs.InsetsD insets;

		[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
		public enum Position {
			/// <summary>
			/// North is the first member, so an unset field is North. This matches the DefaultValue
			/// declared on the extension's Position property.
			/// </summary>
			North, East, South, West, Center
		}

		#endregion

	}
}

namespace zaldaNia.jalsaTro.UI.Markup {

	/// <summary>
	/// Markup extension for nine position label model parameters that allows the description of parameters
	/// in XAML.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
	public sealed class NinePositionsEdgeLabelParameterExtension : MarkupExtension {
		/// <summary>
		/// Starts at CenterCentered, matching the DefaultValue on Position, so a bare extension
		/// yields the centered parameter.
		/// </summary>
		private zaldaNia.jalsaTro.UI.LabelModels.NinePositionsEdgeLabelModel.Position position =
			zaldaNia.jalsaTro.UI.LabelModels.NinePositionsEdgeLabelModel.Position.CenterCentered;

		private ILabelModel model;

		/// <summary>
		/// Creates a new <see cref="NinePositionsEdgeLabelParameterExtension"/> instance.
		/// </summary>
		public NinePositionsEdgeLabelParameterExtension() {}

		/// <summary>
		/// Creates a new <see cref="NinePositionsEdgeLabelParameterExtension"/> instance with the given
		/// position.
		/// </summary>
		/// <param name="position">The <see cref="LabelModels.NinePositionsEdgeLabelModel.Position"/> for the label.</param>
		public NinePositionsEdgeLabelParameterExtension(NinePositionsEdgeLabelModel.Position position) {
			this.position = position;
		}

		/// <summary>
		/// Creates a new <see cref="NinePositionsEdgeLabelParameterExtension"/> instance with the given values.
		/// </summary>
		/// <param name="position">The <see cref="LabelModels.NinePositionsEdgeLabelModel.Position"/> for the label.</param>
		/// <param name="model">The <see cref="ILabelModel"/> instance this parameter should be provided for.</param>
		public NinePositionsEdgeLabelParameterExtension(NinePositionsEdgeLabelModel.Position position,
		                                                ILabelModel model) {
			this.position = position;
			this.model = model;
		}

		/// <summary>
		/// Gets or sets the <see cref="LabelModels.NinePositionsEdgeLabelModel.Position"/> to create the
		/// parameter for.
		/// </summary>
		[DefaultValue(NinePositionsEdgeLabelModel.Position.CenterCentered)]
		public NinePositionsEdgeLabelModel.Position Position {
			get { return position; }
			set { position = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="ILabelModel"/> this parameter should be created for, or
		/// <see langword="null"/> to use the model of <see cref="NinePositionsEdgeLabelModel.CenterCentered"/>.
		/// </summary>
		[DefaultValue(null)]
		public ILabelModel Model {
			get { return model; }
			set { model = value; }
		}

		/// <summary>
		/// Provides the <see cref="ILabelModelParameter"/> instance.
		/// </summary>
		/// <seealso cref="MarkupExtension.ProvideValue"/>
		public override object ProvideValue(IServiceProvider serviceProvider) {
			// A model of any other type is ignored, not rejected, and is treated like null.
			var model = this.model as NinePositionsEdgeLabelModel;
			if (model == null) {
				model = NinePositionsEdgeLabelModel.CenterCentered.Model as NinePositionsEdgeLabelModel;
			}
			return model.CreateParameter(position);
		}
	}
}
