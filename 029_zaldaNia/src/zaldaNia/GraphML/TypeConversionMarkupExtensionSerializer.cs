/*
 * Defines a markup extension that looks up a value by resource key, and a value serializer that
 * turns Static, Type and GraphMLReference extensions into brace-delimited strings and parses such
 * strings back into extension instances. Writing needs an exai service: ConvertToString picks a
 * helper by the value's type, and each helper looks up the namespace of the extension type, gets a
 * prefix from GetPrefix and builds "{prefix:Name argument}". Reading needs a YxaD service:
 * ParseMarkupExtension resolves the name before the first whitespace, and SplitArguments cuts the
 * rest at brace depth zero. It then builds the instance with the constructor whose parameter count
 * matches the positional arguments, and assigns each named argument as a property afterwards.
 */
namespace zaldaNia.GraphML
{
    using System;
    using System.Reflection;
    using System.Windows.Markup;
    using zxGs;

    /// <summary>
    /// ProvideValue passes ResourceKey to a GVE1 resolver taken from the parse context, and the
    /// serializer below writes this class under the name GraphMLReference.
    /// </summary>
    [GraphMLAttribute(Name = "GraphMLReference")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
    public sealed class GraphMLReferenceExtension : MarkupExtension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GraphMLReferenceExtension"/> class.
        /// </summary>
        public GraphMLReferenceExtension()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphMLReferenceExtension"/> class.
        /// </summary>
        public GraphMLReferenceExtension(string resourceKey)
        {
            ResourceKey = resourceKey;
        }

        /// <summary>
        /// Gets or sets the local name or full URI of the resource to reference.
        /// </summary>
        [GraphMLAttribute(Name = "ResourceKey")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public string ResourceKey
        {
            get { return resourceKey; }
            set { resourceKey = value; }
        }

        private string resourceKey;

        [System.Security.SecuritySafeCritical]
        public override object? ProvideValue(IServiceProvider serviceProvider)
        {
            // The provider's own YxaD comes first; without one, the object U3ho returns for the
            // key string is used, and a result that is not a YxaD counts as null because of the
            // "as" cast.
            YxaD context = serviceProvider.GetService(typeof(YxaD)) as YxaD ?? 
                                        zxGs.y3hl.U3ho("zaldaNia.GraphML.GraphMLConstants.GraphMLThreadLocalParseContextKey") as YxaD;
            if (context is not null)
            {
                // With no context, or no GVE1 for that context, the method falls through to return
                // null instead of throwing.
                GVE1? resolver = PxaH.TxaJ<GVE1>(context);
                if (resolver is not null)
                {
                    // ResourceKey may still be null here, since neither the constructor nor the
                    // setter checks it.
                    return resolver.EVET(context, ResourceKey);
                }

            }

            return null;
        }
    }
}

namespace zxGs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Markup;
    using zaldaNia.GraphML;
    using zaldaNia.Markup.Primitives;
    using StaticExtension = zaldaNia.Markup.Primitives.StaticExtension;
    using TypeExtension = zaldaNia.Markup.Primitives.TypeExtension;

    /// <summary>
    /// The two directions rely on different context services: the ToString methods need exai, while
    /// the FromString methods need YxaD.
    /// </summary>
    internal class MarkupExtensionValueSerializer : ValueSerializer
    {
        /// <summary>
        /// Returns whether it is possible to serialize the given markup extension into a string.
        /// </summary>
        public override bool CanConvertToString(object value, IValueSerializerContext context)
        {
            // Without an exai service the helpers could not look up names and prefixes, so every
            // value is refused.
            if (context.GetService(typeof(exai)) is exai)
            {
                // Static and Type extensions are accepted with no further check of their contents.
                if (value is StaticExtension || value is TypeExtension)
                {
                    return true;
                }

                if (value is GraphMLReferenceExtension reference)
                {
                    string key = reference.ResourceKey;
                    if (key == null)
                    {
                        return false;
                    }

                    // A key that opens with '{' but does not end with '}' is refused: "{abc" gives
                    // false, while "abc" and "{abc}" give true, and QuoteIfAmbiguous escapes only
                    // the fully braced form, with a "{}" prefix.
                    return !key.StartsWith("{") || key.EndsWith("}");
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Converts the value to a string.
        /// </summary>
        public override string ConvertToString(object? value, IValueSerializerContext context)
        {
            // CanConvertToString is not checked again here, and the exai found is handed unchanged
            // to the chosen helper.
            exai writeContext = context.GetService(typeof(exai)) as exai;

            switch (value)
            {
                // The first matching case wins, so a subclass of TypeExtension or StaticExtension
                // goes to that type's helper.
                case GraphMLReferenceExtension referenceExtension:
                    return SerializeReferenceExtension(writeContext, referenceExtension);
                case TypeExtension typeExtension:
                    return SerializeTypeExtension(writeContext, typeExtension);
                case StaticExtension staticExtension:
                    return SerializeStaticExtension(writeContext, staticExtension);
                default:
                    // Any other value gives an empty string, not an exception.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Converts the static markup extension into a string.
        /// </summary>
        private static string SerializeStaticExtension(exai context, StaticExtension extension)
        {
            // The prefix comes from the namespace that AxaI reports for the StaticExtension type,
            // not from the extension instance.
            string namespaceName = PxaH.ixa1<AxaI>(context).GetName(context, typeof(StaticExtension)).NamespaceName;
            string prefix = GetPrefix(context, namespaceName);
            // Owner is set to the extension so that the member serializer can reach it through the
            // context's vxfS.a.
            Jxfg memberSerializer = new Jxfg();
            TypeDescriptorContext serializerContext = new TypeDescriptorContext(context)
            {
                Owner = extension
            };
            string member = memberSerializer.ConvertToString(extension.Member!, serializerContext);
            // For example, prefix "x" and member text "B.C" give "{x:Static B.C}".
            return "{" + prefix + ":Static " + member + "}";
        }

        /// <summary>
        /// Converts the type markup extension into a string.
        /// </summary>
        private static string SerializeTypeExtension(exai context, TypeExtension extension)
        {
            string namespaceName = PxaH.ixa1<AxaI>(context).GetName(context, typeof(TypeExtension)).NamespaceName;
            string prefix = GetPrefix(context, namespaceName);

            ValueSerializer typeSerializer = new TxfM();
            // A non-null TypeName is written exactly as it stands, and Type is converted with TxfM
            // only when TypeName is null.
            string typeName = extension.TypeName ?? typeSerializer.ConvertToString(extension.Type!, new TypeDescriptorContext(context)
            {
                Owner = extension
            })!;
            // For example, prefix "y" and type text "Foo" give "{y:Type Foo}".
            return "{" + prefix + ":Type " + typeName + "}";
        }

        /// <summary>
        /// Converts the reference markup extension into a string.
        /// </summary>
        private static string SerializeReferenceExtension(exai context, GraphMLReferenceExtension extension)
        {
            string namespaceName = PxaH.ixa1<AxaI>(context).GetName(context, typeof(GraphMLReferenceExtension)).NamespaceName;
            string prefix = GetPrefix(context, namespaceName);
            // For example, prefix "p" and the key "a b" give "{p:GraphMLReference 'a b'}".
            return "{" + prefix + ":GraphMLReference " + QuoteIfAmbiguous(extension.ResourceKey) + "}";
        }

        /// <summary>
        /// Escapes or quotes the value if it might be ambiguous.
        /// </summary>
        private static string QuoteIfAmbiguous(string value)
        {
            // A value such as "{x}" becomes "{}{x}". CanConvertFromString refuses strings that
            // start with "{}", so the value is not read back as an extension. Braced values return
            // before the quoting check below, so "{a b}" becomes "{}{a b}" without quotes.
            if (value.StartsWith("{"))
            {
                if (value.EndsWith("}"))
                {
                    return "{}" + value;
                }
            }

            // Whitespace, commas and '=' would otherwise be read as argument separators, so such
            // values are wrapped in single quotes.
            if (WhitespacePattern.IsMatch(value) || value.Contains(',') || value.Contains('='))
            {
                // For example, "a,b" becomes "'a,b'". ParseArgument and ApplyNamedArguments strip
                // these quotes again on reading.
                return "'" + value + "'";
            }

            return value;
        }
        /// <summary>
        /// Matches any single whitespace character anywhere in the value.
        /// </summary>
        private static readonly Regex WhitespacePattern = new(@"\s");

        /// <summary>
        /// Returns the prefix to use for serialization of markup extensions to the given namespace.
        /// </summary>
        private static string GetPrefix(exai context, string namespaceName)
        {
            // With no Nxa6 in the context, Q0yb.O0Lt supplies the prefix for the namespace.
            // Otherwise the provider's prefix is first passed to Q0yb.E0Lu together with the
            // namespace and then returned.
            Nxa6 prefixProvider = PxaH.TxaJ<Nxa6>(context);
            if (prefixProvider is null)
            {
                return context.o0Lm.Q0yb.O0Lt(namespaceName);
            }

            string prefix = prefixProvider.t0Lh(namespaceName);
            context.o0Lm.Q0yb.E0Lu(namespaceName, prefix);
            return prefix;
        }

        /// <summary>
        /// Returns whether it is possible to parse the markup extension string.
        /// </summary>
        public override bool CanConvertFromString(string value, IValueSerializerContext context)
        {
            if (context.GetService(typeof(YxaD)) is YxaD)
            {
                // For example, "{x:Type Foo}" gives true, while "{}{x}" and "abc" give false.
                return value.StartsWith("{") && value.EndsWith("}") && !value.StartsWith("{}");
            }

            return false;
        }

        /// <summary>
        /// Converts the string into a markup extension.
        /// </summary>
        public override object ConvertFromString(string value, IValueSerializerContext context)
        {
            YxaD parseContext = context.GetService(typeof(YxaD)) as YxaD;

            if (parseContext is not null)
            {
                return ParseMarkupExtension(parseContext, value);
            }

            // Without a YxaD no type can be resolved, so the exception from
            // GetConvertFromException is thrown.
            throw GetConvertFromException("Invalid MarkupExtension string");
        }

        private static System.Windows.Markup.MarkupExtension ParseMarkupExtension(YxaD context, string text)
        {
            // Drops the outer braces and trims, so "{ x:Static B.C }" becomes "x:Static B.C".
            text = text[1..^1].Trim();
            // Only the first whitespace run matters: the text before it is the type name and the
            // rest is the argument list.
            Match match = Regex.Match(text, "\\s+");
            int separator = match.Success ? match.Index : -1;
            string typeName = separator < 0 ? text : text.Substring(0, separator);
            // The name with "Extension" appended is tried first, so for "x:Static" the lookup is
            // "x:StaticExtension" and then "x:Static".
            Type type = Pxam.rxas(context, typeName + "Extension") ?? Pxam.rxas(context, typeName);
            if (type != null)
            {
                string arguments = separator < 0 ? string.Empty : text[(separator + 1)..].Trim();

                List<MarkupArgument> positionalArguments = new();
                IList<MarkupArgument> namedArguments = new List<MarkupArgument>();
                if (!string.IsNullOrEmpty(arguments))
                {
                    SplitArguments(arguments, positionalArguments, namedArguments);
                }

                // Only the parameter count is compared, not the parameter types, so when several
                // constructors share that count, the first one GetConstructors returns is used.
                System.Reflection.ConstructorInfo constructor = type.GetConstructors().FirstOrDefault(candidate => candidate.GetParameters().Length == positionalArguments.Count);
                if (constructor == null)
                {
                    throw new c3tD("No matching constructor found in type " + type + " for argument list " + arguments);
                }

                // Positional arguments go to the constructor, and named ones are set on the
                // finished instance afterwards.
                object instance = CreateInstance(positionalArguments, constructor, context);

                if (namedArguments.Count > 0)
                {
                    ApplyNamedArguments(instance, namedArguments, context);
                }

                // A resolved type that is not a MarkupExtension makes this cast throw
                // InvalidCastException.
                return (System.Windows.Markup.MarkupExtension)instance;
            }

            // A name that resolves neither with nor without the suffix raises TypeLoadException.
            throw new System.TypeLoadException("Unable to resolve type " + typeName);
        }

        /// <summary>
        /// Assigns the named arguments to the properties of the created instance.
        /// </summary>
        private static void ApplyNamedArguments(object instance, IList<MarkupArgument> namedArguments, YxaD context)
        {
            // Names keep any leading whitespace from SplitArguments, for example " Name", so both
            // names and values are trimmed here. Trim('\'', '"') removes every leading and
            // trailing quote, so "'a'" becomes "a".
            foreach (MarkupArgument argument in namedArguments)
            {
                string value = argument.Value;
                value = value.Trim();
                value = value.Trim('\'', '"');

                string name = argument.Name;
                name = name.Trim(' ', '\n', '\r', '\t', '\'', '"');

                Pxam.qxat(context, value, instance, name, true);
            }
        }

        /// <summary>
        /// Parses the argument list to create a value instance.
        /// </summary>
        private static object CreateInstance(IList<MarkupArgument> positionalArguments, System.Reflection.ConstructorInfo constructor, YxaD context)
        {
            // Arguments are matched to parameters by position. Their count equals the parameter
            // count because ParseMarkupExtension chose the constructor that way.
            List<object?> values = new();
            int index = 0;
            foreach (System.Reflection.ParameterInfo parameter in constructor.GetParameters())
            {
                object? value = ParseArgument(positionalArguments[index++].Text, parameter.ParameterType, context);
                values.Add(value);
            }

            return constructor.Invoke(values.ToArray());
        }

        /// <summary>
        /// Parses the argument string and converts it according to the given type.
        /// </summary>
        private static object? ParseArgument(string text, Type type, YxaD context)
        {
            // For example, " 'B.C' " becomes "B.C" before vxah converts it to the parameter type.
            text = text.Trim();
            text = text.Trim('\'', '"');
            return Pxam.vxah(context, text, type, true);
        }

        /// <summary>
        /// Parses the strings into argument instances.
        /// </summary>
        private static void SplitArguments(string arguments, IList<MarkupArgument> positionalArguments, IList<MarkupArgument> namedArguments)
        {
            // Commas and '=' separate arguments only at brace depth zero, which keeps nested
            // extension text intact. For example, "A, Name={x:Static B.C}" gives a positional "A"
            // and a named " Name" with the value "{x:Static B.C}". A value that opens with a quote
            // at brace depth zero is kept whole up to its closing quote.
            char quote = '\0';
            // start marks the beginning of the current argument, including any name. valueStart
            // marks where its value begins, which is after '=' for a named argument and equal to
            // start for a positional one.
            int start = 0;
            int valueStart = 0;
            int position = 0;
            int depth = 0;
            IList<MarkupArgument> target = positionalArguments;

            string name = null;
            foreach (char character in arguments)
            {
                // A quote opens only at depth zero, and only when nothing but whitespace precedes
                // it in the current value. While a quote is open, braces, commas and '=' are
                // skipped.
                if (quote != '\0' || (depth == 0 && (character == '\'' || character == '"')
                    && arguments.Substring(valueStart, position - valueStart).Trim().Length == 0))
                {
                    // Only the same quote character closes the quote. In 'a"b' the '"' leaves
                    // quote unchanged.
                    quote = character == quote ? '\0' : (quote == '\0' ? character : quote);
                    position++;
                    continue;
                }

                if (character == '{')
                {
                    depth++;
                }

                if (character == '}')
                {
                    depth--;
                }

                // A second '=' at depth zero replaces the name: "A=B=C" gives the name "A=B" and
                // the value "C".
                if (character == '=' && depth == 0)
                {
                    name = arguments.Substring(start, position - start);
                    valueStart = position + 1;
                    target = namedArguments;
                }

                if (character == ',' && depth == 0)
                {
                    // text spans the whole argument, and value spans only the part after '='. For
                    // example, "Name=x" gives the text "Name=x" and the value "x".
                    string text = arguments.Substring(start, position - start);
                    string value = arguments.Substring(valueStart, position - valueStart);
                    target.Add(new MarkupArgument(text, name, value));
                    start = (valueStart = position + 1);
                    // Each new argument counts as positional until an '=' is found.
                    target = positionalArguments;
                    name = null;
                }

                position++;
            }

            // The last argument is always added, so "A," gives the positional arguments "A" and
            // "", which raises the count used to pick the constructor.
            if (arguments.Length > 0)
            {
                string text = arguments.Substring(start);
                string value = arguments.Substring(valueStart);
                target.Add(new MarkupArgument(text, name, value));
            }
        }

        /// <summary>
        /// Text is used for positional arguments. Name, which is null for positional ones, and
        /// Value are used for named arguments.
        /// </summary>
        private struct MarkupArgument
        {
            internal readonly string Text;
            internal readonly string Name;
            internal readonly string Value;
            public MarkupArgument(string text, string name, string value)
            {
                Text = text;
                Name = name;
                Value = value;
            }
        }
    }
}
