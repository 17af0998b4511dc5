namespace zaldaNia.jalsaTro.UI.Drawing
{
    using System.Windows;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System;
    using System.ComponentModel;
    using System.Reflection;

    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Canvas.Model;
    using zaldaNia.Support;
    using zaldaNia.Support.Annotations;
    using zaldaNia.jalsaTro.GraphML.Writer;
    using zaldaNia.jalsaTro.UI.LabelModels;
    using zaldaNia.jalsaTro.UI.Model;

    /// <summary>
    /// Defines a label style that shows an icon
    /// together with another inner style.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
    [ContentProperty("InnerStyle")]
    public class IconLabelStyle : IIconLabelStyle
    {

        /// <summary>
        /// The renderer for this style.
        /// </summary>
        private readonly ILabelStyleRenderer renderer;

        private ILabelStyle innerStyle;


        private ImageSource icon;

        private SizeD iconSize;

        private ILabelModelParameter iconPlacement;


        private InsetsD innerStyleInsets;


        /// <summary>
        /// Creates a new instance of <see cref="IconLabelStyle" /> without an icon,
        /// placing the icon to the west of the inner style.
        /// </summary>
        public IconLabelStyle()
            : this(null, SizeD.Empty, ExteriorLabelModel.West)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="IconLabelStyle" />.
        /// </summary>
        /// <param name="icon">
        /// An icon to be displayed with the label.
        /// </param>
        /// <param name="iconSize">The icon's size.</param>
        /// <param name="iconPlacement">Describes where the icon is placed in relation to the inner label style.</param>
        public IconLabelStyle(ImageSource icon, SizeD iconSize, ILabelModelParameter iconPlacement)
            : this(new IconLabelStyleRenderer(), icon, iconSize, iconPlacement, new SimpleLabelStyle())
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="IconLabelStyle" />.
        /// </summary>
        /// <param name="icon">
        /// An icon to be displayed with the label.
        /// </param>
        /// <param name="iconSize">The icon's size.</param>
        /// <param name="iconPlacement">Describes where the icon is placed in relation to the inner label style.</param>
        /// <param name="font">The font to be used.</param>
        public IconLabelStyle(ImageSource icon, SizeD iconSize, ILabelModelParameter iconPlacement, Typeface font)
            : this(new IconLabelStyleRenderer(), icon, iconSize, iconPlacement, new SimpleLabelStyle(font))
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="IconLabelStyle" />.
        /// </summary>
        /// <param name="icon">
        /// An icon to be displayed with the label.
        /// </param>
        /// <param name="iconSize">The icon's size.</param>
        /// <param name="iconPlacement">Describes where the icon is placed in relation to the inner label style.</param>
        /// <param name="font">The font to be used.</param>
        /// <param name="brush">The brush to be used for filling the text.</param>
        public IconLabelStyle(ImageSource icon, SizeD iconSize, ILabelModelParameter iconPlacement, Typeface font,
            Brush brush)
            : this(new IconLabelStyleRenderer(), icon, iconSize, iconPlacement, new SimpleLabelStyle(font, brush))
        {
        }


        /// <summary>
        /// Auto flip is on by default, in line with the DefaultValue attribute on AutoFlip.
        /// </summary>
        private bool autoFlip = true;

        /// <summary>
        /// Creates a new instance of <see cref="IconLabelStyle" />.
        /// </summary>
        /// <param name="renderer">
        /// The renderer for this style.
        /// </param>
        /// <param name="icon">
        /// An icon to be displayed with the label.
        /// </param>
        /// <param name="iconSize">The icon's size.</param>
        /// <param name="iconPlacement">
        /// Describes where the icon is placed in relation to the inner label style.
        /// </param>
        /// <param name="innerStyle">
        /// The inner style for this instance.
        /// </param>
        public IconLabelStyle(ILabelStyleRenderer renderer, ImageSource icon, SizeD iconSize, ILabelModelParameter iconPlacement, ILabelStyle innerStyle)
        {
            // The renderer, icon placement and inner style must not be null. The icon may be null,
            // which the parameterless constructor uses for a style without an icon.
            if (renderer == null)
            {
                throw new ArgumentNullException("renderer");
            }
            if (iconPlacement == null)
            {
                throw new ArgumentNullException("iconPlacement");
            }
            if (innerStyle == null)
            {
                throw new ArgumentNullException("innerStyle");
            }

            this.renderer = renderer;
            this.icon = icon;
            this.iconPlacement = iconPlacement;
            this.innerStyle = innerStyle;
            this.iconSize = iconSize;
        }

        /// <summary>
        /// Gets or sets the Icon that should be shown with the label.
        /// </summary>
        /// <value>
        /// The icon to be shown with this style.
        /// </value>
        public ImageSource Icon
        {
            get { return icon; }
            set { icon = value; }
        }

        /// <summary>
        /// Gets or sets the size of the icon.
        /// </summary>
        /// <value>
        /// The size of the icon.
        /// </value>
        public SizeD IconSize
        {
            get { return iconSize; }
            set { iconSize = value; }
        }

        /// <summary>
        /// Gets or sets the position of the icon with respect to the inner label style.
        /// </summary>
        /// <value>
        /// The icon placement.
        /// </value>
        [NotNull]
        public ILabelModelParameter IconPlacement
        {
            get { return iconPlacement; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                iconPlacement = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ILabelStyle" /> that is used to render the actual content of this label.
        /// </summary>
        /// <value>
        /// The inner style.
        /// </value>
        [NotNull]
        public ILabelStyle InnerStyle
        {
            get { return innerStyle; }
            // A null value throws, so the inner style is never null once the constructor has
            // checked it.
            set { innerStyle = value??throw new ArgumentNullException("value", "value cannot be null!"); }
        }

        /// <summary>
        /// Gets or sets the insets of the inner style area.
        /// </summary>
        [DefaultValue(typeof(InsetsD), "0")]
        public InsetsD InnerStyleInsets
        {
            get { return innerStyleInsets; }
            set { innerStyleInsets = value; }
        }

        /// <summary>
        /// Gets the renderer for this style.
        /// </summary>
        public ILabelStyleRenderer Renderer
        {
            get { return renderer; }
        }

        /// <summary>
        /// Gets or sets whether this style should be flipped if the label is upside-down.
        /// </summary>
        /// <value>
        ///    <see langword="true" /> if this style should be flipped when the label is upside-down; otherwise, <see langword="false" />.
        /// </value>
        [DefaultValue(true)]
        public bool AutoFlip
        {
            get { return autoFlip; }
            set { autoFlip = value; }
        }

        #region Implementation Of ILabelStyle

        /// <summary>
        /// Delegates to the <c>Install</c> method of the <see cref="Renderer" />.
        /// </summary>
        public virtual void Install(ICanvasInstallContext context, ILabel item)
        {
            ((AbstractStyleRenderer<ILabel, ILabelStyle, IIconLabelStyle>)renderer).Install(context, item);
        }


        /// <summary>
        /// Creates a shallow copy of this style.
        /// </summary>
        /// <returns>The copy.</returns>
        public object Clone()
        {
            // The copy shares the renderer, inner style, icon and placement instances with this
            // style; changing the inner style object affects both.
            return MemberwiseClone();
        }

        #endregion

    }
}
