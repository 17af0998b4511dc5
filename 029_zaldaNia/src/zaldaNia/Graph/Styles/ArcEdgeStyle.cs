using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using JetBrains.Annotations;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph.Styles.Renderer;

namespace zaldaNia.Graph.Styles {
    /// <summary>
    /// Provides an edge style that realizes an arc.
    /// </summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class ArcEdgeStyle : EdgeStyleBase, ICloneable, ICustomPortCandidatesStyle {

        /// <summary>
        /// Provides a new instance of <see cref="ArcEdgeStyle"/>.
        /// </summary>
        public ArcEdgeStyle() : this(new ArcEdgeStyleRenderer()) {
        }

        /// <summary>
        /// Provides a new instance of <see cref="ArcEdgeStyle"/>.
        /// </summary>
        /// <param name="renderer">The renderer to use for rendering this style's visualization.</param>
        public ArcEdgeStyle([JetBrains.Annotations.NotNull] ArcEdgeStyleRenderer renderer) {
            // The renderer can never be replaced afterwards, so rejecting null here guarantees
            // that Renderer never returns null.
            if (renderer == null) {
                throw new ArgumentNullException(nameof(renderer));
            }

            this.renderer = renderer;
            // The field defaults to false, so it is set explicitly here to match the
            // DefaultValue(true) declared on FixedHeight. Otherwise a new style would not match
            // its declared default.
            FixedHeight = true;
        }

        /// <summary>
        /// Gets or sets the <see cref="Pen"/> used to draw this edge.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true,
           StripAfterObfuscation = false)]
        [DefaultValue(typeof(PenDefaults), "System.Drawing.Pens.Black")]
        [CanBeNull]
        public Pen Pen {
            get { return pen; }
            // Unlike the arrow setters, this accepts null without checking, as CanBeNull declares.
            set { pen = value; }
        }

     
      
        /// <summary>
        /// Gets or sets the height of the arc.
        /// </summary>
        /// <remarks>
        /// If the <see cref="FixedHeight"/> property is set to <see langword="true"/>, the value of the
        /// Height property determines the style's rendering. Otherwise, the properties'
        /// value is updated automatically and reflects the height of the arc, which is calculated
        /// from the edge's actual source, target, and bend locations.
        /// </remarks>
        /// <value> The height of the arc. The default value is zero.</value>
        [System.Reflection.Obfuscation(Exclude = true,
           StripAfterObfuscation = false)]
        [DefaultValue(0)]
        public double Height {
            get { return height; }
            // No validation is done, so any double is stored as given.
            set { height = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="Height"/> is fixed.
        /// </summary>
        /// <remarks>
        /// If the value is <see langword="false"/>, the <see cref="Height"/> property will reflect the actual
        /// height of the arc, which is calculated from the edge's current source, target, and bend locations.
        /// </remarks>
        [System.Reflection.Obfuscation(Exclude = true,
           StripAfterObfuscation = false)]
        [DefaultValue(true)]
        public bool FixedHeight {
            get { return fixedHeight; }
            set { fixedHeight = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a handle for changing the
        /// height should be provided.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true,
           StripAfterObfuscation = false)]
        [DefaultValue(true)]
        public bool ProvideHeightHandle {
            get { return provideHeightHandle; }
            set { provideHeightHandle = value; }
        }

        /// <summary>
        /// Returns or assigns the visual appearance of the target arrow.
        /// </summary>
        /// <seealso cref="SourceArrow"/>
        /// <seealso cref="Arrows"/>
        [System.Reflection.Obfuscation(StripAfterObfuscation = false,
           Exclude = true)]
        [DefaultValue(typeof(ArrowDefaults), "None")]
        [NotNull]
        public Arrow TargetArrow {
            get { return targetArrow; }
            set {
                // Arrows are kept non-null so callers can use them without checks; assign
                // Arrows.None for no arrowhead.
                if (value == null) {
                    throw new ArgumentNullException(nameof(value));
                }

                targetArrow = value;
            }
        }




        /// <summary>
        /// Returns or assigns the visual appearance of the source arrow.
        /// </summary>
        /// <seealso cref="TargetArrow"/>
        /// <seealso cref="Arrows"/>
        [System.Reflection.Obfuscation(StripAfterObfuscation = false,
           Exclude = true)]
        [DefaultValue(typeof(ArrowDefaults), "None")]
        [NotNull]
        public Arrow SourceArrow {
            get { return sourceArrow; }
            set {
                // Same rule as TargetArrow: null is rejected, and Arrows.None stands for no
                // arrowhead.
                if (value == null) {
                    throw new ArgumentNullException(nameof(value));
                }

                sourceArrow = value;
            }
        }
        /// <summary>
        /// Returns the rendering implementation that paints the style.
        /// </summary>
        public IEdgeStyleRenderer Renderer {
            get { return renderer; }
        }


        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        /// <returns>A shallow copy of this instance.</returns>
        public virtual object Clone() {
            // MemberwiseClone copies field references only, so the copy shares this instance's
            // renderer, Pen and Arrow objects. Changing a shared Pen affects both styles;
            // assigning a new Pen or Arrow to one style does not affect the other.
            return MemberwiseClone();
        }

        /// <summary>
        /// Stays at zero until set, matching DefaultValue(0) on Height.
        /// </summary>
        private double height;
        /// <summary>
        /// Readonly and assigned only in the constructor, so every clone of this style renders
        /// through the same renderer instance.
        /// </summary>
        private readonly IEdgeStyleRenderer renderer;
        private bool fixedHeight;
        /// <summary>
        /// These initializers supply the defaults that the DefaultValue attributes on the
        /// properties declare.
        /// </summary>
        private Pen pen = Pens.Black;
        private Arrow targetArrow = Arrows.None;

        private Arrow sourceArrow = Arrows.None;
        private bool provideHeightHandle = true;
    }
}
