#pragma warning disable 109

namespace zaldaNia.jalsaTro.UI.Drawing
{
	#region Using directives

	using System.ComponentModel;
	using System.Reflection;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Markup;
	using System.Windows.Media;
	using System.Windows.Shapes;
	using zaldaNia.Canvas.Drawing;
	using zaldaNia.Canvas.Geometry;
	using zaldaNia.Canvas.Geometry.Structs;
	using zaldaNia.Canvas;
	using zaldaNia.Canvas.Model;
	using zaldaNia.Support.Extensions;
	using zaldaNia.jalsaTro.UI.Model;
	using zaldaNia.Support.Annotations;

	#endregion

	/// <summary>
	/// A label style that visualizes labels using a <see cref="LabelControl"/>.
	/// </summary>
	[Obfuscation(StripAfterObfuscation = false, ApplyToMembers=false, Exclude=true)]
	public class LabelControlLabelStyle : ItemStyleBase<ILabel>, ILabelControlStyle
	{
		private LabelControlRenderer renderer;

		private bool autoFlip = true;

		private Shape outlineShape;

		private string styleResourceKey;

		private static readonly PropertyChangedEventArgs OUTLINE_SHAPE_PROPERTY_CHANGED_EVENT_ARGS = new PropertyChangedEventArgs("OutlineShape");

		private static readonly PropertyChangedEventArgs STYLE_RESOURCE_KEY_PROPERTY_CHANGED_EVENT_ARGS = new PropertyChangedEventArgs("StyleResourceKey");

		private static readonly PropertyChangedEventArgs AUTO_FLIP_PROPERTY_CHANGED_EVENT_ARGS = new PropertyChangedEventArgs("AutoFlip");




		/// <summary>
		/// Creates a new instance of this label style. 
		/// </summary>
		public LabelControlLabelStyle()
		{
		}


		/// <summary>
		/// Gets or sets the resource key for a <see cref="T:System.Windows.Style"/> that is used to
		/// look up a declarative <see cref="LabelControl"/> visualization.
		/// </summary>
		/// <remarks>
		/// This style will be applied to the label visualization.
		/// </remarks>
		/// <value>The resource key for the <see cref="T:System.Windows.Style"/> used for visualizing labels. Defaults to <see langword="null"/>.</value>
		[DefaultValue(null)]
		[CanBeNull]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public string StyleResourceKey
		{
			get { return styleResourceKey; }
			set
			{
				if (value != styleResourceKey)
				{
					styleResourceKey = value;
					OnPropertyChanged(STYLE_RESOURCE_KEY_PROPERTY_CHANGED_EVENT_ARGS);
				}
			}
		}

		/// <summary>
		/// Gets or sets the outline shape of the label.
		/// </summary>
		/// <value>The outline shape. Defaults to <see langword="null"/>.</value>
		[DefaultValue(null)]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[CanBeNull]
		public Shape OutlineShape
		{
			get { return outlineShape; }
			set
			{
				// Compares by reference, so assigning an equal but distinct Shape still raises the
				// change event.
				if (!ReferenceEquals(value, outlineShape))
				{
					outlineShape = value;
					OnPropertyChanged(OUTLINE_SHAPE_PROPERTY_CHANGED_EVENT_ARGS);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the label visualization will be mirrored at the y axis during rendering for better 
		/// readability.
		/// </summary>
		/// <remarks>
		///  This is the case if the label is oriented approximately upside down relative to its owner. 
		///  The label will be shown the right way up but in some way "attached" to its owner.
		/// </remarks>
		/// <value>Defaults to <see langword="true"/>.</value>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DefaultValue(true)]
		public bool AutoFlip
		{
			get { return autoFlip; }
			set
			{
				if (value != autoFlip)
				{
					autoFlip = value;
					OnPropertyChanged(AUTO_FLIP_PROPERTY_CHANGED_EVENT_ARGS);
				}
			}
		}

		/// <summary>
		/// Looks the style up in the canvas resources first, then through FindStyleResource.
		/// Returns null when no key is set, so the control keeps its default look.
		/// </summary>
		[CanBeNull]
		protected virtual Style ResolveStyle([CanBeNull] IPaintContext ctx, [NotNull] IModelItem label)
		{
			if (StyleResourceKey != null)
			{
				Style localResult = null;
				if (ctx != null)
				{
					// A missing key or a resource that is not a Style gives null here, which falls
					// through to the fallback lookup.
					localResult = ctx.Canvas.TryFindResource(StyleResourceKey) as Style;
				}
				return localResult ?? FindStyleResource(StyleResourceKey);
			}
			return null;
		}

		/// <summary>
		/// Called lazily by Renderer, so an override takes effect on first use. The renderer is
		/// then kept for the life of this style.
		/// </summary>
		protected virtual LabelControlRenderer CreateRenderer()
		{
			return new LabelControlRenderer();
		}

		#region Declarative Rendering

		public virtual SizeD GetPreferredSize([NotNull] ILabel label, [CanBeNull] IPaintContext context)
		{
			return Renderer.GetPreferredSize(label, this, context);
		}

		public LabelControlRenderer Renderer
		{
			// The renderer is created once and reused for every label that shares this style.
			get { return renderer ?? (renderer = CreateRenderer()); }
		}

		ILabelStyleRenderer ILabelStyle.Renderer
		{
			get
			{
				return Renderer;
			}
		}

		/// <summary>
		/// Each call returns a fresh control. The resolved style is applied only when one is found,
		/// so a null result never clears an implicit style.
		/// </summary>
		LabelControl ILabelControlStyle.CreateLabelControl(IPaintContext ctx, ILabel label)
		{
			var result = new LabelControl();
			var style = ResolveStyle(ctx, label);
			if (style != null)
			{
				result.Style = style;
			}
			return result;
		}

		/// <summary>
		/// Installation is passed to the shared renderer, which binds item and style before
		/// drawing.
		/// </summary>
		void ICanvasObjectInstaller<ILabel>.Install(ICanvasInstallContext context, ILabel item)
		{
			Renderer.Install(context, item);
		}

		#endregion
	}
}
