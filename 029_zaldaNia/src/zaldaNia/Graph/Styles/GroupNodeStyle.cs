using NodeStyleRendererBase = zxGs.Fxkm;
using BrushResources = zxGs.BxKW;
using DefaultBrushes = zxGs.GxKP;
using GroupNodeStyleRenderer = zxGs.mggU;
using IgnorePlatform = zxGs.CanBeNullAttribute;
using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Reflection;

namespace zaldaNia.Graph.Styles
{
    /// <summary>
    /// <code>INodeStyle</code> implementation that visualizes a node as a group node.
    /// </summary>
    /// <remarks>
    /// The main visual characteristic of the group node is the tabbed content area. It consists
    /// of a tab and a content area where child (group) nodes are displayed.
    /// </remarks>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class GroupNodeStyle : NodeStyleRendererBase,
                                  ICloneable
    {
        /// <summary>
        /// The renderer is set once in the constructor and is never null, because the constructor
        /// throws otherwise. MemberwiseClone shares it between clones.
        /// </summary>
        readonly GroupNodeStyleRenderer renderer;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupNodeStyle"/> class.
        /// </summary>
        public GroupNodeStyle() : this(new GroupNodeStyleRenderer())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupNodeStyle"/> class
        /// with the given <see cref="GroupNodeStyleRenderer"/> as renderer.
        /// </summary>
        /// <param name="renderer">The renderer.</param>
        /// <exception cref="ArgumentNullException">
        /// if the given renderer is <c>null</c>
        /// </exception>
        public GroupNodeStyle([zxGs.Fxfb] GroupNodeStyleRenderer renderer)
        {
            if (renderer == null)
                throw new ArgumentNullException("renderer");
            this.renderer = renderer;

            // The same default brush serves as both TabBrush and IconForegroundBrush, so by
            // default the icon is drawn in the tab colour.
            var defaultTabBrush = DefaultBrushes.LxKc;
            // These assignments must match the DefaultValue attributes on the properties.
            // Designers and serializers treat a value equal to the attribute as a default and may
            // omit it.
            Pen = null;
            TabBackgroundBrush = null;
            ContentAreaBrush = Brushes.White;
            TabBrush = defaultTabBrush;
            // The insets are 4 on every side, matching the "4, 4, 4, 4" attribute.
            ContentAreaInsets = new Geometry.InsetsD(4d);
            CornerRadius = 4d;
            TabSlope = 0.5;
            TabWidth = 50d;
            TabHeight = 18d;
            TabInset = 4d;
            TabPosition = GroupNodeStyleTabPosition.Top;
            TabSizePolicy = GroupNodeStyleTabSizePolicy.Fixed;
            GroupIcon = GroupNodeStyleIconType.None;
            FolderIcon = GroupNodeStyleIconType.Plus;
            IconPosition = GroupNodeStyleIconPosition.Trailing;
            IconBackgroundShape = GroupNodeStyleIconBackgroundShape.RoundRectangleSolid;
            IconBackgroundBrush = Brushes.White;
            IconForegroundBrush = defaultTabBrush;
            IconSize = 14d;
            IconOffset = 0d;
            DrawShadow = false;
            // MinimumContentAreaSize has no DefaultValue attribute, so a serializer cannot tell
            // that this zero size is the default.
            MinimumContentAreaSize = new Geometry.SizeD(0d, 0d);
            HitTransparentContentArea = false;
            RenderTransparentContentArea = false;
            ShowFolderContentArea = false;
        }

        /// <summary>
        /// Gets or sets the insets used to calculate the content area within the node's bounds.
        /// </summary>
        /// <value>The insets used to calculate the content area within the node's bounds.</value>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [DefaultValue(typeof (Geometry.InsetsD), "4, 4, 4, 4")]
        public Geometry.InsetsD ContentAreaInsets { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="System.Double"/> value that controls the
        /// corners of the node area.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(4d)]
        public double CornerRadius { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="System.Double"/> value that controls the slope of the tab.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(0.5)]
        public double TabSlope { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="System.Double"/> value that controls the width of the tab.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(50d)]
        public double TabWidth { get; set; }

        /// <summary>
        /// Gets or sets the height of the tab of this <code>GroupNodeStyle</code>.
        /// </summary>
        /// <value>The height of the tab of this <code>GroupNodeStyle</code>.</value>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(18d)]
        public double TabHeight { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="System.Double"/> value that controls the inset of the tab.
        /// </summary>
        /// <value>A <code>double</code> value that controls the inset of the tab.</value>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(4d)]
        public double TabInset { get; set; }

        /// <summary>
        /// Gets or sets the position of the tab.
        /// </summary>
        [DefaultValue(GroupNodeStyleTabPosition.Top)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public GroupNodeStyleTabPosition TabPosition { get; set; }

        /// <summary>
        /// Gets or sets the resizing policy for the tab's height and width.
        /// </summary>
        [DefaultValue(GroupNodeStyleTabSizePolicy.Fixed)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public GroupNodeStyleTabSizePolicy TabSizePolicy { get; set; }

        /// <summary>
        /// Gets or sets the position where the icon is displayed.
        /// </summary>
        [DefaultValue(GroupNodeStyleIconPosition.Trailing)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public GroupNodeStyleIconPosition IconPosition { get; set; }

        /// <summary>
        /// Gets or sets which icon is shown for a group node.
        /// </summary>
        [DefaultValue(GroupNodeStyleIconType.None)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public GroupNodeStyleIconType GroupIcon { get; set; }

        /// <summary>
        /// Gets or sets the shape of the background for the icon drawn by this 
        /// <code>GroupNodeStyle</code>.
        /// </summary>
        [DefaultValue(GroupNodeStyleIconBackgroundShape.RoundRectangleSolid)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public GroupNodeStyleIconBackgroundShape IconBackgroundShape { get; set; }

        /// <summary>
        /// Gets or sets which icon is shown for a folder node.
        /// </summary>
        [DefaultValue(GroupNodeStyleIconType.Plus)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public GroupNodeStyleIconType FolderIcon { get; set; }

        /// <summary>
        /// Gets or sets the brush for the background of the icon of this 
        /// <code>GroupNodeStyle</code>.
        /// </summary>
        [DefaultValue(typeof (BrushResources), "System.Drawing.Brushes.White")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [IgnorePlatform]
        public Brush IconBackgroundBrush { get; set; }

        /// <summary>
        /// Gets or sets the color for the foreground of the icon of this <code>GroupNodeStyle</code>.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [IgnorePlatform]
        [DefaultValue(typeof (BrushResources), "GroupNodeStyle.DefaultTabBrush")]
        public Brush IconForegroundBrush { get; set; }

        /// <summary>
        /// Gets or sets the size of the icon of this <code>GroupNodeStyle</code>.
        /// </summary>
        [DefaultValue(14d)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public double IconSize { get; set; }

        /// <summary>
        /// Gets or sets the icon inset.
        /// </summary>
        /// <value>
        /// The icon inset.  
        /// </value>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(0d)]
        public double IconOffset { get; set; }

        /// <summary>
        /// Determines whether a shadow should be drawn underneath or not.
        /// </summary>
        [DefaultValue(false)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public bool DrawShadow { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="Geometry.SizeD"/> value that will be used as minimum
        /// size for the content area rectangle.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public Geometry.SizeD MinimumContentAreaSize { get; set; }

        /// <summary>
        /// Determines whether or not the content area is considered when calculating the hit area of a
        /// <code>GroupNodeStyle</code>. Set this to <code>true</code> to allow only hits within the label tab.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(false)]
        public bool HitTransparentContentArea { get; set; }

        /// <summary>
        /// Determines whether the content area should be transparent.
        /// </summary>
        [DefaultValue(false)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public bool RenderTransparentContentArea { get; set; }

        /// <summary>
        /// Gets or sets whether the content area is shown for folder nodes.
        /// </summary>
        /// <value><c>true</c> if folder nodes show their content area.</value>
        [DefaultValue(false)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public bool ShowFolderContentArea { get; set; }

        /// <summary>
        /// Returns the brush that will be used to fill the background of the tab.
        /// </summary>
        /// <seealso cref="TabBrush" />
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [IgnorePlatform]
        [DefaultValue(null)]
        public Brush TabBackgroundBrush { get; set; }

        /// <summary>
        /// Returns the brush that will be used to fill the background of the content area.
        /// </summary>
        /// <remarks>
        /// The default value is <see cref="System.Windows.Media.Brushes.White"/>
        /// </remarks>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [IgnorePlatform]
        [DefaultValue(typeof(BrushResources), "System.Drawing.Brushes.White")]
        public Brush ContentAreaBrush { get; set; }

        /// <summary>
        /// Returns the brush that will be used to fill the tab area.
        /// </summary>
        /// <seealso cref="ContentAreaBrush" />
        [IgnorePlatform]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(typeof(BrushResources), "GroupNodeStyle.DefaultTabBrush")]
        public Brush TabBrush { get; set; }

        /// <summary>
        /// Gets or sets the pen used to draw the outline.
        /// </summary>
        [IgnorePlatform]
        [DefaultValue(null)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public Pen Pen { get; set; }

        /// <summary>
        /// Gets the renderer of this style.
        /// </summary>
        public zxGs.Nxna Renderer => renderer;

        #region ICloneable Member

        /// <inheritdoc />
        public virtual object Clone()
        {
            // This is a shallow copy. Brushes, the Pen and the renderer are shared with the
            // original, so changing one of those objects in place affects both styles. Reassigning
            // a property affects only the clone.
            return MemberwiseClone();
        }

        #endregion
    }
}
