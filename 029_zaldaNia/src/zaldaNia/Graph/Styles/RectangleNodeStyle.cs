using System.Reflection;
using System.ComponentModel;
using System;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Geometry;
using zaldaNia.Controls;
using zxGs;
namespace zaldaNia.Graph.Styles
{
    /// <summary>
    /// A rectangular node style implementation. 
    /// </summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class RectangleNodeStyle : Fxkm, global::System.ICloneable
    {
        /// <summary>
        /// Renderer passed in at construction; never null and never replaced.
        /// </summary>
        private readonly qgyP renderer;
        private CornerStyle corneerStyle;
        private double cornerSize;
        private bool scaleCornerSize;
        private Corners cornerKinds;
        private System.Windows.Media.Pen pen;
        private Brush brush;

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangleNodeStyle"/> class.
        /// </summary>
        public RectangleNodeStyle() : this(new qgyP()) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangleNodeStyle"/> class.
        /// </summary>
        /// <param name="renderer">The renderer.</param>
        public RectangleNodeStyle([Fxfb] qgyP renderer)
        {
            // Passing a null renderer is rejected at construction, so Renderer never returns null.
            if (renderer == null)
                throw new global::System.ArgumentNullException("renderer");
            this.renderer = renderer;
            // Sets every property explicitly so the values match the DefaultValue attributes
            // below: Round corners of size 10, unscaled, on all corners, black pen, white fill.
            this.CornerStyle = CornerStyle.Round;
            this.CornerSize = 10;
            this.ScaleCornerSize = false;
            this.Corners = Corners.All;
            this.Pen = zaldaNia.Controls.Pens.Black;
            this.Brush = Brushes.White;
        }
        /// <summary>
        /// Gets or sets the CornerStyle of this instance.
        /// </summary>
        /// <returns>the CornerStyle</returns>
        [global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(typeof(CornerStyle), "Round")]
        public CornerStyle CornerStyle
        {
            get { return corneerStyle; }
            set
            {
                corneerStyle = value;
            }
        }
        /// <summary>
        /// Gets or sets the corner size.
        /// </summary>
        /// <remarks>
        /// The default value is <code>10</code>.
        /// </remarks>
        /// <returns>the corner size</returns>
        [global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(10d)]
        public double CornerSize
        {
            get { return cornerSize; }
            set
            {
                // Stored as given with no range check; negative or very large sizes reach the
                // renderer unchanged.
                cornerSize = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether to scale the corner size automatically when the node size is changed
        /// </summary>
        [global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(false)]
        public bool ScaleCornerSize
        {
            get { return scaleCornerSize; }
            set
            {
                scaleCornerSize = value;
            }
        }
        /// <summary>
        /// Gets or sets the corners of the RectangleNode for which the CornerStyle should be used.
        /// </summary>
        /// <returns>The corners of the RectangleNode for which the CornerStyle should be used.</returns>
        [DefaultValue(typeof(Corners), "All")]
        [global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public Corners Corners
        {
            get { return cornerKinds; }
            set
            {
                cornerKinds = value;
            }
        }
        /// <summary>
        /// Gets or sets the pen that is used to draw the node.
        /// </summary>
        /// <returns>the Pen</returns>
        [global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(typeof(BxKW), "System.Drawing.Pens.Black")]
        [CanBeNull]
        public System.Windows.Media.Pen Pen
        {
            get { return pen; }
            set
            {
                // Null is accepted and stored as given, here and for Brush.
                pen = value;
            }
        }

        /// <summary>
        /// Gets or sets the brush that is used to fill the node.
        /// </summary>
        /// <returns>the Brush</returns>
        [DefaultValue(typeof(BxKW), "System.Drawing.Brushes.White")]
        [global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [CanBeNull]
        public Brush Brush
        {
            get { return brush; }
            set
            {
                brush = value;
            }
        }

        /// <summary>
        /// The same renderer instance serves every node drawn with this style.
        /// </summary>
        public Nxna Renderer
        {
            get { return this.renderer; }
        }

        public virtual object Clone()
        {
            // Shallow copy: the clone shares the renderer, pen and brush instances with the
            // original.
            return (RectangleNodeStyle)base.MemberwiseClone();
        }
    }
}
