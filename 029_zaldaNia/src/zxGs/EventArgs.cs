using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace zxGs
{

    /// <summary>
    /// Provides data for the TypeResolve event.
    /// </summary>
    public class TypeResolveEventArgs : EventArgs
    {
        private readonly XName xName;
        private readonly IEnumerable<Type> typeArguments;
        private Type resultType;
        private readonly YGraphMLContext context;
        private bool isResolved;

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeResolveEventArgs"/> class.
        /// </summary>
        /// <param name="context">The context of this instance.</param>
        /// <param name="xName">The XML name for which a type should be returned.</param>
        /// <param name="typeArguments">The type arguments of the requested type.</param>
        /// <seealso cref="ResultType"/>
        public TypeResolveEventArgs([NotNull] YGraphMLContext context, [NotNull] XName xName, [CanBeNull] IEnumerable<Type> typeArguments = null)
        {
            this.xName = xName;
            this.typeArguments = typeArguments;
            this.context = context;
        }

        /// <summary>
        /// The resolved type.
        /// </summary>
        /// <remarks>
        /// Setting this value marks the instance as resolved.
        /// </remarks>
        [CanBeNull]
        public Type ResultType
        {
            get
            {
                return resultType;
            }
            // Setting the value, even to null, marks the request resolved and stops the remaining
            // handlers and fallbacks.
            set
            {
                resultType = value;
                IsResolved = true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the type name has been resolved.
        /// </summary>
        public bool IsResolved
        {
            get
            {
                return isResolved;
            }
            set
            {
                isResolved = value;
            }
        }

        /// <summary>
        /// The XName for which a type should be returned.
        /// </summary>
        [NotNull]
        public XName XName
        {
            get
            {
                return xName;
            }
        }

        [CanBeNull]
        public IEnumerable<Type> TypeArguments
        {
            get
            {
                return typeArguments;
            }
        }

        [NotNull]
        public YGraphMLContext Context
        {
            get
            {
                return context;
            }
        }
    }

    /// <summary>
    /// Provides data for the XmlNameResolve event.
    /// </summary>
    public class XmlNameResolveEventArgs : EventArgs
    {
        private readonly ISerializationContext context;
        private readonly Type type;
        private XName xmlQualifiedName;
        private bool isResolved;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlNameResolveEventArgs"/> class.
        /// </summary>
        /// <param name="context">The context of this instance.</param>
        /// <param name="type">The value for <see cref="Type"/>.</param>
        /// <seealso cref="XmlQualifiedName"/>
        public XmlNameResolveEventArgs([NotNull] ISerializationContext context, [NotNull] Type type)
        {
            this.context = context;
            this.type = type;
        }

        /// <summary>
        /// The type for which an XML name should be returned.
        /// </summary>
        [NotNull]
        public Type Type
        {
            get
            {
                return type;
            }
        }

        [NotNull]
        public ISerializationContext Context
        {
            get
            {
                return context;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the type name has been resolved.
        /// </summary>
        public bool IsResolved
        {
            get
            {
                return isResolved;
            }
            set
            {
                isResolved = value;
            }
        }

        /// <summary>
        /// The xml name for the given type.
        /// </summary>
        /// <remarks>
        /// Setting this value marks the instance as resolved.
        /// </remarks>
        [CanBeNull]
        public XName XmlQualifiedName
        {
            get
            {
                return xmlQualifiedName;
            }
            // Setting a name marks the request resolved. A null name still counts as resolved, but
            // GetName then computes both of its parts itself.
            set
            {
                xmlQualifiedName = value;
                IsResolved = true;
            }
        }

    }
} /* End of File */
