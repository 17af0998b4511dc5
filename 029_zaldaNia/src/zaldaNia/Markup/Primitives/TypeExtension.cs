/*
 * Extension that names a type either through a Type set from inside the assembly or through
 * TypeName. ProvideValue tries these sources in turn: a preset Type, then the platform's
 * TypeExtension when an IXamlTypeResolver is available, then Pxam.rxas with a YxaD context. If
 * none applies, it throws.
 */
namespace zaldaNia.Markup.Primitives
{
    using System;
    using System.Reflection;
    using System.Windows.Markup;
    using zaldaNia.GraphML;
    using zxGs;

    [GraphMLAttribute(Name = "Type")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
    public class TypeExtension : MarkupExtension
    {
        private string typeName;

        /// <summary>
        /// When this field is set, it takes precedence over TypeName in ProvideValue.
        /// </summary>
        private Type type;

        /// <summary>
        /// Gets or sets the name of the referenced type.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [GraphMLAttribute(Shareable = GraphMLSharingPolicy.Never, Name = "TypeName")]
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }

        /// <summary>
        /// Gets the referenced type.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public Type Type
        {
            get { return type; }
            internal set { type = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeExtension"/> class.
        /// </summary>
        public TypeExtension()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeExtension"/> class.
        /// </summary>
        public TypeExtension(string typeName)
        {
            TypeName = typeName;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Type != null)
            {
                return Type;
            }

            // The platform extension is used only when the provider offers an IXamlTypeResolver
            // and a name is available.
            if (serviceProvider.GetService(typeof(IXamlTypeResolver)) != null && TypeName != null)
            {
                return new System.Windows.Markup.TypeExtension(TypeName).ProvideValue(serviceProvider);
            }

            YxaD context = serviceProvider.GetService(typeof(YxaD)) as YxaD;
            if (context != null && TypeName != null)
            {
                // rxas may return null, and that null is passed straight back to the caller.
                return Pxam.rxas(context, TypeName);
            }

            // Reached when Type and TypeName are both null, or when neither resolver service is
            // available.
            throw new ArgumentException("Unable to convert Type Extension");
        }
    }
}
