/*
 * Maps CLR types to qualified XML names and back. GetName asks XmlNameResolve handlers first, then
 * falls back to names registered through SetNamespaceType, the GraphMLAttribute from the
 * YGraphMLMappings, XmlnsDefinition data, and finally a generated clr-namespace URI. TypeForName
 * mirrors this: TypeResolve handlers, then registered types, then a cache of earlier lookups, then
 * a search of the CLR namespaces an XML namespace maps to. Failed type lookups are cached as null,
 * so namespace mappings need to be added before the names they cover are resolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Markup;
using System.Xml.Linq;
using zaldaNia.GraphML;

namespace zxGs
{

    /// <summary>
    /// Resolves CLR types for XML names and XML names for CLR types.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Implementations may listen to the <see cref="TypeResolve"/> and <see cref="XmlNameResolve"/> events to
    /// resolve element names or (CLR) types. The event handlers are called in the order of their registration
    /// until one of them has resolved the request.
    /// </para>
    /// <para>
    /// XML namespaces can be mapped to CLR namespaces with the <see cref="AddNamespaceMapping"/> and
    /// <see cref="AddNamespaceMappings"/> methods.
    /// </para>
    /// </remarks>
    internal sealed class ValueSerializerHub : IValueSerializerHub
    {

        #region events

        /// <summary>
        /// Raised by TypeForName before any built-in lookup; handlers run in registration order,
        /// and the first that sets ResultType or IsResolved ends the chain.
        /// </summary>
        public event EventHandler<TypeResolveEventArgs> TypeResolve;

        /// <summary>
        /// Raised by GetName; a handler that sets XmlQualifiedName supplies the local name and,
        /// when that name's namespace is non-empty, the namespace too.
        /// </summary>
        public event EventHandler<XmlNameResolveEventArgs> XmlNameResolve;

        #endregion

        /// <summary>
        /// Source of GraphMLAttribute data that GetLocalName and GetPrefix consult when no name was
        /// registered for a type.
        /// </summary>
        private readonly YGraphMLMappings mapping;

        /// <summary>
        /// Caches prefixes computed in <see cref="GetPrefix(ISerializationContext, Type)"/>.
        /// </summary>
        [NotNull]
        private readonly IDictionary<AssemblyNamespace, string> namespaceCache = new Dictionary<AssemblyNamespace, string>();

        /// <summary>
        /// Names registered with <see cref="SetNamespaceType"/>.
        /// </summary>
        [NotNull]
        private readonly IDictionary<Type, XName> registeredNames = new Dictionary<Type, XName>();

        /// <summary>
        /// Types registered with <see cref="SetNamespaceType"/>.
        /// </summary>
        [NotNull]
        private readonly IDictionary<string, Type> registeredTypes = new Dictionary<string, Type>();

        /// <summary>
        /// CLR namespaces mapped to an XML namespace.
        /// </summary>
        [NotNull]
        private readonly IDictionary<string, ObservableList<AssemblyNamespace>> namespaceMappings = new Dictionary<string, ObservableList<AssemblyNamespace>>();

        /// <summary>
        /// Cache for types that have already been looked up by name.
        /// </summary>
        [NotNull]
        private readonly IDictionary<string, Type> typeNames = new Dictionary<string, Type>();

        /// <summary>
        /// Assemblies whose XmlnsDefinition attributes have been added.
        /// </summary>
        [NotNull]
        [ItemNotNull]
        private readonly IList<Assembly> mappedAssemblies = new List<Assembly>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueSerializerHub"/> class.
        /// </summary>
        /// <param name="mapping">The <see cref="YGraphMLMappings"/> instance used by this instance.</param>
        public ValueSerializerHub(YGraphMLMappings mapping)
        {
            this.mapping = mapping;
        }

        #region factory methods

        /// <summary>
        /// Gets the XML name for the given <paramref name="type"/>.
        /// </summary>
        /// <param name="context">An optional context instance that will be used to resolve. May be <see langword="null"/>.</param>
        /// <param name="type">The type for which the XML name should be determined.</param>
        /// <returns>The XML name that has been resolved for the given <paramref name="type"/>.</returns>
        public XName GetName(ISerializationContext context, Type type)
        {
            // first allow context to resolve
            var args = new XmlNameResolveEventArgs(context, type);
            // Handlers run first so they can override every rule below.
            OnXmlNameResolve(args);

            string name = null;
            string nsp = null;
            if (args.IsResolved)
            {
                name = args.XmlQualifiedName.LocalName;
                // An empty namespace from a handler counts as none, so the computed prefix is used
                // while the handler's local name is kept.
                nsp = string.IsNullOrEmpty(args.XmlQualifiedName.NamespaceName) ? null : args.XmlQualifiedName.NamespaceName;
            }

            // Name and namespace fall back independently; for example, a handler giving only a
            // local name still gets GetPrefix's namespace.
            return XName.Get(name ?? GetLocalName(type), nsp ?? GetPrefix(context, type));
        }

        /// <summary>
        /// Order: registered name, registered generic definition, attribute name, then the CLR type
        /// name.
        /// </summary>
        [NotNull]
        private string GetLocalName([NotNull] Type type)
        {
            XName qName;
            // An exact registration wins; for a closed generic such as List<int>, the registration
            // of List<> is tried next.
            if (registeredNames.TryGetValue(type, out qName))
            {
                return qName.LocalName;
            }
            if (type.IsGenericType && registeredNames.TryGetValue(type.GetGenericTypeDefinition(), out qName))
            {
                return qName.LocalName;
            }

            // fall back to name in attribute
            GraphMLAttribute attr = mapping.GetTypeMapping(type).Attribute;
            // An attribute with an empty Name is ignored, so the CLR type name is used.
            if (attr != null && !string.IsNullOrEmpty(attr.Name))
            {
                return attr.Name;
            }
            var localName = type.Name;
            // Generic names drop the arity suffix, so List`1 yields List.
            if (type.IsGenericType && localName.IndexOf('`') > 0)
            {
                return localName.Substring(0, localName.IndexOf('`'));
            }
            // Markup extensions lose the Extension suffix, so a MarkupExtension subclass named
            // BindingExtension yields Binding.
            return typeof(MarkupExtension).IsAssignableFrom(type) && localName.EndsWith("Extension")
                ? localName.Substring(0, localName.Length - "Extension".Length)
                : localName;
        }

        /// <summary>
        /// Order: registered name, GraphMLAttribute namespace, cached result, XmlnsDefinition data,
        /// generated clr-namespace URI.
        /// </summary>
        private string GetPrefix(ISerializationContext context, Type type)
        {
            XName qName;
            // A registered name supplies the namespace only when its namespace is non-empty;
            // otherwise the search continues.
            if (registeredNames.TryGetValue(type, out qName) && !string.IsNullOrEmpty(qName.NamespaceName))
            {
                return qName.NamespaceName;
            }
            if (type.IsGenericType && registeredNames.TryGetValue(type.GetGenericTypeDefinition(), out qName) && !string.IsNullOrEmpty(qName.NamespaceName))
            {
                return qName.NamespaceName;
            }

            // A null XmlNamespace falls through, but an empty string is returned as is, giving the
            // name no namespace.
            GraphMLAttribute attribute = mapping.GetTypeMapping(type).Attribute;
            if (attribute != null && attribute.XmlNamespace != null)
            {
                return attribute.XmlNamespace;
            }

            var assembly = type.Assembly;
            var ns = type.Namespace;
            // The first probe uses the full assembly name, the key that AddNamespaceMapping stores
            // for mappings taken from an Assembly or its XmlnsDefinition attributes.
            var key = new AssemblyNamespace(assembly.FullName, ns);
            string nsp;
            if (namespaceCache.TryGetValue(key, out nsp))
            {
                return nsp;
            }

            // Keep only the simple name, everything before the first comma, so a full name
            // starting with MyLib, gives MyLib.
            var codeAsm = assembly.FullName;
            int i = codeAsm.IndexOf(',');
            if (i >= 0)
            {
                codeAsm = codeAsm.Substring(0, i);
            }
            // Escaping makes the name fit a URI; a space becomes %20, which
            // GetTypeFromClrAttribute turns back into a space when reading.
            var escapedCodeAsm = Uri.EscapeUriString(codeAsm);
            key = new AssemblyNamespace(escapedCodeAsm, ns);
            // The second probe uses the escaped simple name, the key under which this method
            // stores its own results.
            if (namespaceCache.TryGetValue(key, out nsp))
            {
                return nsp;
            }

            // fall back to CLR namespace
            nsp = GetKnownNamespaceMapping(context, assembly, ns) ?? "clr-namespace:" + ns + ";assembly=" + escapedCodeAsm;
            // Caching under the escaped key resolves each assembly and namespace pair once; for
            // example, My.Ns.Foo in MyLib without XmlnsDefinition data gives
            // clr-namespace:My.Ns;assembly=MyLib.
            namespaceCache[key] = nsp;
            return nsp;
        }

        /// <summary>
        /// Scans the assembly's XmlnsDefinition attributes for an XML namespace declared for
        /// clrNamespace.
        /// </summary>
        [CanBeNull]
        private static string GetKnownNamespaceMapping([CanBeNull] ISerializationContext context, [NotNull] Assembly assembly, string clrNamespace)
        {
            string xmlNamespace = null;
            // Inherited attributes are included in the search.
            var attributes = assembly.GetCustomAttributes(typeof(XmlnsDefinitionAttribute), true);
            foreach (var attribute in attributes)
            {
                var definition = attribute as XmlnsDefinitionAttribute;
                if (definition == null || definition.ClrNamespace != clrNamespace)
                {
                    continue;
                }
                // A definition naming another assembly is skipped; one without an assembly name
                // applies to this assembly.
                if (definition.AssemblyName != null && definition.AssemblyName != assembly.FullName)
                {
                    continue;
                }
                xmlNamespace = definition.XmlNamespace;
                if (xmlNamespace == null)
                {
                    continue;
                }
                // Without a context, the first usable match is taken. With a context, a match is
                // taken once the writer already has a prefix for it; otherwise the search goes on,
                // and the value from the last matching definition examined is returned.
                if (context == null || !string.IsNullOrEmpty(context.Writer.Namespaces.LookupPrefix(xmlNamespace)))
                {
                    break;
                }
            }
            return xmlNamespace;
        }

        #endregion

        #region resolve methods

        /// <inheritdoc cref="IValueSerializerHub.TypeForName"/>
        public Type TypeForName(YGraphMLContext context, XName xName, IEnumerable<Type> typeArguments)
        {
            // first allow context to resolve
            var args = new TypeResolveEventArgs(context, xName, typeArguments);
            // Handlers get the first chance, and a resolved result, even null, is returned without
            // ApplyTypeArguments.
            OnTypeResolve(args);
            if (args.IsResolved)
            {
                return args.ResultType;
            }

            // second, try registered names and types by name
            string xmlNamespace;
            string localName;
            GetNames(xName, typeArguments, out xmlNamespace, out localName);
            Type result;
            // The key is the combined string from GetNames, which SetNamespaceType also builds, so
            // a closed generic registered with its arguments matches here.
            if (registeredTypes.TryGetValue(xmlNamespace, out result))
            {
                return ApplyTypeArguments(result, typeArguments);
            }
            // With type arguments, a generic definition registered under namespace:Name`n matches
            // and is closed; for example, ns:List`1 with [int] yields List<int>.
            if (typeArguments != null && registeredTypes.TryGetValue(xName.NamespaceName + ":" + localName, out result))
            {
                return ApplyTypeArguments(result, typeArguments);
            }
            // Earlier searches are cached under the same key, including failures stored as null,
            // which are returned without searching again.
            if (typeNames.TryGetValue(xmlNamespace, out result))
            {
                return result;
            }

            // Then use convention: try finding type by name heuristics
            return GetTypeFromClrAttribute(localName, xmlNamespace, xName.NamespaceName, typeArguments);
        }

        private Type ApplyTypeArguments([CanBeNull] Type type, [CanBeNull] IEnumerable<Type> typeArguments)
        {
            // Only open generic definitions given at least one argument are closed; other types
            // pass through unchanged.
            if (type != null && type.IsGenericTypeDefinition && typeArguments != null && typeArguments.Any())
            {
                try
                {
                    return type.MakeGenericType(typeArguments.ToArray());
                }
                catch (Exception e)
                {
                    // An argument count or constraint mismatch from MakeGenericType is wrapped, so
                    // callers see a DeserializationException.
                    throw new DeserializationException("Unable to instantiate generic type " + type.FullName, e);
                }
            }
            return type;
        }

        #endregion

        #region namespacemapping methods

        private static void GetNames(XName xName, [CanBeNull] IEnumerable<Type> typeArgs, [NotNull] out string xmlNamespace, [NotNull] out string localName)
        {
            // Builds the lookup key and the CLR-style local name; {ns}Foo with [int, string] gives
            // localName Foo`2 and key ns:Foo`2[System.Int32,System.String], while no arguments
            // give Foo and ns:Foo.
            localName = xName.LocalName;
            xmlNamespace = xName.NamespaceName + ":" + localName;
            if (typeArgs != null)
            {
                if (typeArgs.Any())
                {
                    // An empty argument sequence is treated like null, leaving both names without
                    // an arity suffix.
                    localName += "`" + typeArgs.Count();
                    xmlNamespace += "`" + typeArgs.Count() + "[" + string.Join(",", typeArgs) + "]";
                }
            }
        }

        /// <summary>
        /// Tries every CLR namespace mapped to xmlNamespace and caches the outcome under cacheKey,
        /// the key built by GetNames.
        /// </summary>
        [CanBeNull]
        private Type GetTypeFromClrAttribute([NotNull] string localName, [NotNull] string cacheKey, [NotNull] string xmlNamespace, [CanBeNull] IEnumerable<Type> typeArguments)
        {
            foreach (var entry in GetNamespaceMappingsForXmlNamespace(xmlNamespace))
            {
                var clrNamespace = entry.Namespace;
                // Entries without an assembly name are skipped.
                if (entry.AssemblyName == null)
                {
                    continue;
                }

                // assembly names in xml namespaces may contain spaces
                var assemblyName = entry.AssemblyName.Replace("%20", " ");
                // The CLR namespace plus the arity-suffixed local name form the full name, for
                // example My.Ns.Foo`2.
                var className = clrNamespace + "." + localName;

                Type type;
                // A simple name is matched against loaded and mapped assemblies; a name containing
                // a comma goes to Type.GetType, which is told not to throw when the type is
                // missing.
                if (IsAssemblyNameKeyValid(assemblyName))
                {
                    type = ResolveType(assemblyName, className);
                }
                else
                {
                    type = Type.GetType(className + "," + assemblyName, false);
                }
                // A found generic definition is closed here; if that fails,
                // DeserializationException is thrown instead of trying the next mapping.
                type = ApplyTypeArguments(type, typeArguments);
                if (type != null)
                {
                    typeNames[cacheKey] = type;
                    return type;
                }
            }
            // No mapping produced a type, so null is cached for this key.
            typeNames[cacheKey] = null;
            return null;
        }

        static bool IsAssemblyNameKeyValid([NotNull] string assemblyName)
        {
            // True only for names without a comma, such as a bare MyLib.
            return assemblyName.IndexOf(',') == -1;
        }

        [NotNull]
        [ItemNotNull]
        private IEnumerable<AssemblyNamespace> GetNamespaceMappingsForXmlNamespace([NotNull] string xmlNamespace)
        {
            List<AssemblyNamespace> list = new List<AssemblyNamespace>();
            // A clr-namespace URI names its own CLR namespace and assembly; any other XML
            // namespace uses the mappings added with AddNamespaceMapping.
            if (xmlNamespace.StartsWith("clr-namespace:"))
            {
                var identification = GetIdentification(xmlNamespace.Substring("clr-namespace:".Length));
                if (identification != null)
                {
                    list.Add(identification);
                }
            }
            else
            {
                ObservableList<AssemblyNamespace> mappings;
                if (namespaceMappings.TryGetValue(xmlNamespace, out mappings))
                {
                    list.AddRange(mappings);
                }
            }
            return list;
        }

        private static AssemblyNamespace GetIdentification([NotNull] string token)
        {
            // Splits at commas or semicolons plus any following whitespace, so
            // My.Ns;assembly=MyLib gives My.Ns and assembly=MyLib.
            var splittedString = Regex.Split(token, @",\s*|;\s*");

            if (splittedString.Length < 1)
            {
                throw new ClrNamespaceException(token);
            }

            // the clr namespace is always the first index into the split array
            var namespaceName = splittedString[0];

            // Without an assembly part, the namespace is looked for in the assembly that contains
            // this code.
            var assemblyName = Assembly.GetExecutingAssembly().FullName;
            if (splittedString.Length > 1)
            {
                var assemblyToken = splittedString[1];

                // an empty assembly name denotes the executing assembly, otherwise remove the leading Assembly=
                if (!assemblyToken.Equals("Assembly=", StringComparison.OrdinalIgnoreCase))
                {
                    // Drops the nine-character prefix, so assembly=MyLib yields MyLib; a bare
                    // assembly= keeps the executing assembly.
                    assemblyName = assemblyToken.Substring("Assembly=".Length);
                }
            }

            return new AssemblyNamespace(assemblyName, namespaceName);
        }

        [CanBeNull]
        private Type ResolveType([NotNull] string assemblyName, [NotNull] string className)
        {
            // Assemblies loaded in the AppDomain are searched before those registered with
            // AddNamespaceMappings, and the first match wins.
            var appAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            int i = 0;
            while (i < appAssemblies.Length)
            {
                var type = GetTypeFromAssembly(appAssemblies[i], assemblyName, className);
                if (type != null)
                {
                    return type;
                }
                i++;
            }
            foreach (var assembly in mappedAssemblies)
            {
                var type = GetTypeFromAssembly(assembly, assemblyName, className);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        [CanBeNull]
        private static Type GetTypeFromAssembly([NotNull] Assembly assembly, [NotNull] string assemblyName, [NotNull] string className)
        {
            var fullName = assembly.FullName;
            var index = fullName.IndexOf(',');
            // Both names are compared by simple name only, so a request for MyLib matches any
            // assembly whose full name starts with MyLib,.
            var subname = index < 0 ? fullName : fullName.Substring(0, index);
            index = assemblyName.IndexOf(',');
            var requestedName = index < 0 ? assemblyName : assemblyName.Substring(0, index);
            if (requestedName == subname)
            {
                // The lookup does not throw; a missing type yields null and the search moves on.
                return assembly.GetType(className, false);
            }
            return null;
        }

        #endregion

        #region namespace aliasing

        #region SetNamespaceType

        /// <inheritdoc cref="IValueSerializerHub.SetNamespaceType"/>
        public void SetNamespaceType(string xmlns, string name, Type type)
        {
            // Without an explicit XML namespace, the context-free GetPrefix is used, so neither
            // writer prefixes nor the prefix cache are involved.
            var theXmlns = string.IsNullOrEmpty(xmlns) ? GetPrefix(type) : xmlns;
            var theName = name ?? GetLocalName(type);

            // then find out what all namespace-dependent arguments to TypeForName are for this type
            XName xName = XName.Get(theName, theXmlns);

            string xmlNamespace;
            string localName;
            // For a closed generic, the key includes the argument list, matching TypeForName's
            // first lookup with the same arguments.
            GetNames(xName, type.GetGenericArguments(), out xmlNamespace, out localName);
            // A definition reports its own type parameters, which would put [T] into the key;
            // cutting the key to namespace:Name`n, such as ns:List`1, matches TypeForName's second
            // lookup.
            if (type.IsGenericTypeDefinition)
            {
                xmlNamespace = xName.NamespaceName + ":" + localName;
            }

            // finally map these arguments to the given type
            registeredTypes[xmlNamespace] = type;
            // The reverse map lets GetName return the registered name; for a generic definition it
            // also serves each closed type built from it.
            registeredNames[type] = xName;
        }

        #endregion

        [NotNull]
        private string GetPrefix([NotNull] Type type)
        {
            var assembly = type.Assembly;
            var ns = type.Namespace;

            // try using XmlNamespaceMappings
            var prefix = GetKnownNamespaceMapping(null, assembly, ns);
            // XmlnsDefinition data takes precedence over a generated clr-namespace URI.
            if (prefix != null)
            {
                return prefix;
            }

            var codeAsm = assembly.FullName;
            int i = codeAsm.IndexOf(',');
            if (i >= 0)
            {
                codeAsm = codeAsm.Substring(0, i);
            }
            var escapedCodeAsm = Uri.EscapeUriString(codeAsm);
            // Same clr-namespace form as the context-based overload, for example
            // clr-namespace:My.Ns;assembly=MyLib.
            return "clr-namespace:" + ns + ";assembly=" + escapedCodeAsm;
        }

        /// <inheritdoc cref="IValueSerializerHub.AddNamespaceMapping(string,string,Assembly)"/>
        public void AddNamespaceMapping(string xmlns, string clrns, Assembly asm)
        {
            // Mappings added here are keyed by the full assembly name.
            AddNamespaceMapping(xmlns, clrns, asm.FullName);
        }

        private void AddNamespaceMapping([NotNull] string xmlns, string clrns, string assemblyName)
        {
            // one xmlns can be mapped to many clrns
            ObservableList<AssemblyNamespace> mappings;
            // One XML namespace can gather several CLR namespaces; TypeForName tries them in turn
            // until one yields a type.
            if (!namespaceMappings.TryGetValue(xmlns, out mappings))
            {
                mappings = new ObservableList<AssemblyNamespace>();
                namespaceMappings[xmlns] = mappings;
            }
            var entry = new AssemblyNamespace(assemblyName, clrns);
            mappings.Add(entry);
            // The reverse entry lets GetPrefix find this XML namespace for that assembly and CLR
            // namespace; if the pair is mapped again, the last mapping wins.
            namespaceCache[entry] = xmlns;
        }

        /// <inheritdoc cref="IValueSerializerHub.AddNamespaceMappings"/>
        public void AddNamespaceMappings([NotNull] Assembly assembly)
        {
            // Each assembly's attributes are read once; repeated calls for the same assembly do
            // nothing.
            if (!mappedAssemblies.Contains(assembly))
            {
                var mappings = assembly.GetCustomAttributes(typeof(XmlnsDefinitionAttribute), true);
                foreach (var attribute in mappings)
                {
                    var xmlnsDefinitionAttribute = attribute as XmlnsDefinitionAttribute;
                    if (xmlnsDefinitionAttribute == null)
                    {
                        continue;
                    }
                    var xmlns = xmlnsDefinitionAttribute.XmlNamespace;
                    var clrns = xmlnsDefinitionAttribute.ClrNamespace;
                    // A definition without an assembly name refers to the assembly it is declared
                    // on.
                    var asm = xmlnsDefinitionAttribute.AssemblyName ?? assembly.FullName;
                    if (xmlns != null)
                    {
                        AddNamespaceMapping(xmlns, clrns, asm);
                    }
                }
                // Recording the assembly also makes it searchable by ResolveType.
                mappedAssemblies.Add(assembly);
            }
        }

        #endregion

        #region event raising

        private void OnXmlNameResolve([NotNull] XmlNameResolveEventArgs args)
        {
            if (XmlNameResolve == null)
            {
                return;
            }
            // Handlers are called one by one so the chain can stop as soon as the arguments are
            // resolved, skipping the remaining handlers.
            foreach (EventHandler<XmlNameResolveEventArgs> handler in XmlNameResolve.GetInvocationList())
            {
                if (args.IsResolved)
                {
                    return;
                }
                handler(this, args);
            }
        }

        private void OnTypeResolve([NotNull] TypeResolveEventArgs args)
        {
            if (TypeResolve == null)
            {
                return;
            }
            // Resolution is checked before each handler, so the handler that resolves is the last
            // one run.
            foreach (EventHandler<TypeResolveEventArgs> handler in TypeResolve.GetInvocationList())
            {
                if (args.IsResolved)
                {
                    return;
                }
                handler(this, args);
            }
        }

        #endregion
    }
} /* End of File */
