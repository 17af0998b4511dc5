using System;
using System.ComponentModel;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Markup;
using zaldaNia.Markup.Common;
using zaldaNia.Graph;
using zaldaNia.Geometry;
using zaldaNia.GraphML;

namespace zaldaNia.Markup.Common
{
    /// <summary>
    /// Markup extension that creates a new bend.
    /// </summary>
    /// <see cref="IBend"/>
    [GraphML(Name = "Bend")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [MarkupExtensionReturnType(typeof(SimpleBend))]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public sealed class BendExtension : MarkupExtension
    {
        private PointD location;

        /// <summary>
        /// Unset marks that no tag was given, which is different from an explicit null tag.
        /// </summary>
        private object tag = SpecialValue.Unset;

        /// <summary>
        /// Gets or sets the location for the <see cref="IBend.Location"/> property.
        /// </summary>
        [GraphML(Name = "Location")]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public PointD Location
        {
            get { return location; }
            set { location = value; }
        }

        /// <summary>
        /// Gets or sets a user data object that can be used to identify Bend.
        /// </summary>
        /// <seealso cref="IBend.Tag"/>
        [GraphML(Name = "Tag")]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [DefaultValue(typeof(SpecialValue), "NotSet")]
        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// Internal constructor.
        /// </summary>
        /// <param name="location">The location.</param>
        internal BendExtension(PointD location)
        {
            this.location = location;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BendExtension"/> class.
        /// </summary>
        public BendExtension()
        {
        }

        /// <summary>
        /// Returns an instance of the <see cref="IBend"/>.
        /// </summary>
        /// <returns>An instance of <see cref="IBend"/>.</returns>
        /// <param name="serviceProvider">Object that can provide services for the markup extension.</param>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Without a parse context, tags are always applied.
            bool ignoreTags = false;
            // check whether we were invoked during the reading of a GraphML document
            IParseContext context = serviceProvider.GetService(typeof(IParseContext)) as IParseContext;
            if (context != null)
            {
                // determine whether tags of bends are ignored
                ignoreTags = (context.GetContext<GraphItemTypes>(SerializationProperties.IgnoreTags) & GraphItemTypes.Bend) ==
                             GraphItemTypes.Bend;
            }
            // create Bend
            double x = location.X;
            double y = location.Y;
            // The bend is created without an owner; only its location and, if allowed, its tag are
            // set here.
            SimpleBend bend = new SimpleBend(null, new MutablePoint(x, y));

            if (!ignoreTags)
            {
                // When no tag was given, the bend keeps its default tag.
                if (!SpecialValue.Unset.Equals(tag))
                {
                    bend.Tag = tag;
                }
            }
            return bend;
        }
    }
}
