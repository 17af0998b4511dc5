using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace zaldaNia.jalsaTro.UI.Drawing
{
    using IEnumerable = System.Collections.IEnumerable;
	using zaldaNia.Canvas;
	using zaldaNia.Canvas.Drawing;
	using zaldaNia.Canvas.Model;
    using zaldaNia.Support;

    using zaldaNia.jalsaTro.UI.Model;

	/// <summary>
	/// Context item for labels rendered by <see cref="UIElementLabelStyle"/>.
	/// </summary>
	/// <seealso cref="UIElementLabelStyle"/>
	/// <seealso cref="LabelStyleRenderer"/>
	public class UIElementLabelContext : StyledItem<ILabel>
	{
        public UIElementLabelContext(IPaintContext context, ILabel label, ILabelOutlineStyle style)
            : base(context, label, style)
		{
		}

	    public ILabel Label
	    {
	        get { return ModelItem; }
	    }

        public ILabelOutlineStyle LabelStyle
	    {
	        // Returns null rather than throwing when the style does not implement
	        // ILabelOutlineStyle.
	        get { return Style as ILabelOutlineStyle; }
	    }
	}

	/// <summary>
	/// A style that renders labels using a WPF <see cref="DataTemplate"/>.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This style looks up a WPF <see cref="DataTemplate"/> that is used to depict a label.
	/// </para>
	/// <para>
	/// The visual to use for drawing labels is looked up using a given <see cref="DataTemplate"/>/
	/// <see cref="DataTemplateSelector"/>.
	/// </para>
	/// </remarks>
	[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class UIElementLabelStyle : UIElementStyle<ILabel>, ILabelOutlineStyle
	{
        private readonly LabelStyleRenderer renderer = new LabelStyleRenderer();
	
		private Shape outline;
	    private bool autoFlip = true;
        /// <summary>
        /// The event arguments are shared across all instances, since they carry only the property
        /// name.
        /// </summary>
        static readonly PropertyChangedEventArgs AUTOFLIP_EVENT = new PropertyChangedEventArgs("AutoFlip");

		/// <summary>
		/// Default-constructs an instance without any values set.
		/// </summary>
		/// <remarks>
		/// This constructor exists so that this is instantiatable in XAML.
		/// </remarks>
		public UIElementLabelStyle()
		{
		}

		public UIElementLabelStyle(DataTemplate template) : base(template)
		{
		}

		public UIElementLabelStyle(DataTemplate template, IUserTagProvider userTagProvider) : base(template, userTagProvider)
		{
		}

        public UIElementLabelStyle(DataTemplateSelector templateSelector) : base(templateSelector)
		{
		}

        public UIElementLabelStyle(DataTemplateSelector templateSelector, IUserTagProvider userTagProvider) : base(templateSelector, userTagProvider)
		{
		}

        /// <summary>
        /// Gets the renderer used for this style.
        /// </summary>
	    public ILabelStyleRenderer Renderer
	    {
	        get { return renderer; }
	    }

	    /// <summary>
		/// Gets or sets the WPF <see cref="Shape"/> that is used to describe the outline of the label.
		/// </summary>
		/// <remarks>
		/// Specifying this is optional.
		/// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [DefaultValue(null)]
        public Shape OutlineShape
        {
			get { return outline; }
			// No change notification is raised here, unlike AutoFlip, so a new outline shape takes
			// effect only on the next full update.
			set { outline = value; }
		}

        /// <summary>
        /// Gets or sets a value indicating whether this instance automatically flips the label if it would
        /// appear upside down when rendered for its rotation.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public bool AutoFlip
        {
            get
            {
                return autoFlip;
            }
            set
            {
                // The change event is raised only on an actual change, so setting the same value
                // does not trigger a redraw.
                if (autoFlip != value)
                {
                    autoFlip = value;
                    OnPropertyChanged(AUTOFLIP_EVENT);
                }
            }
        }

	    /// <summary>
		/// Installs the descriptor of the renderer for the given item.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public override void Install(ICanvasInstallContext context, ILabel item)
        {
            renderer.Install(context, item);
        }
    }
}
