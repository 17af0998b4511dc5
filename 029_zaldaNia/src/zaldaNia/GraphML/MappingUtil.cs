/*
 * Converts between GraphML markup text and runtime objects. When reading, a prefixed type string
 * is split and its prefix resolved to a namespace URI, and GetMappedReference and ParseGenericType
 * recurse through generic argument lists such as "p:List(p:String)" before asking the ITypeMapper.
 * Attribute text becomes a value by trying a markup extension first and then a value serializer.
 * When writing, the FindProvider methods search in a fixed order for something that can express a
 * value as a markup extension, and GetFullValueSerializer wraps serializers so that shared objects
 * get recorded. Every service comes from the context through ContextLookup, so the context has to
 * carry these mappers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Markup;
using System.Xml.Linq;
using zaldaNia.GraphML;
using zaldaNia.Markup.Primitives;

namespace zaldaNia.GraphML
{
	internal static class MappingUtil
	{
		[CanBeNull]
		public static Type GetType([NotNull] IParseContext mapping, [NotNull] string type)
		{
			// Only the first colon separates the prefix from the name, so "y:Foo" gives prefix "y"
			// and name "Foo". With no colon, idx is -1, the prefix looked up is empty, and
			// Substring(0) keeps the whole string as the name.
			int idx = type.IndexOf(':');
			string namespaceToplevel = idx < 0 ? string.Empty : type.Substring(0, idx);
			string typeNameSpec = type.Substring(idx + 1);
			string namespaceUri = ContextLookup.Lookup<INamespaceMapping>(mapping).GetCustomNamespaceMapping(namespaceToplevel);
			// If the prefix maps to no namespace, or the name part is empty as in "y:", this
			// throws a parse exception rather than returning null.
			if (!string.IsNullOrEmpty(namespaceUri) && !string.IsNullOrEmpty(typeNameSpec))
			{
				// try to find mapped type via xml namespace mapping
				return GetMappedReference(mapping, namespaceUri, typeNameSpec);
			}

			throw new MarkupParserException("Invalid type specification: Empty typename or namespace: " + type);
		}

		/// <summary>
		/// Splits "Name(Args)" at the first '(' and the last ')' so that nested argument lists stay
		/// whole. For example, "Dictionary(y:String, y:List(y:Int32))" gives the name "Dictionary"
		/// and the argument text "y:String, y:List(y:Int32)", which ParseGenericType turns into two
		/// types. A name without parentheses is looked up with a null argument list.
		/// </summary>
		public static Type GetMappedReference([NotNull] IParseContext mapping, [NotNull] string markupNamespaceMapping, [NotNull] string typeSpec)
		{
			ITypeMapper tm = ContextLookup.Lookup<ITypeMapper>(mapping);
			// extract type argument list, e.g. Dictionary(String, Double)
			int idx = typeSpec.IndexOf('(');
			// determine whether this is a generic type
			if (idx >= 0)
			{
				// need to extract contents in parentheses
				int i = typeSpec.LastIndexOf(')');
				// A '(' with no later ')' is rejected as malformed. Any text after the last ')' is
				// not looked at.
				if (i >= 0)
				{
					// cut out content inside parentheses
					string typeParameterSpec = typeSpec.Substring(idx + 1, i - idx - 1);
					// turn into list of types
					List<Type> list =  ParseGenericType(mapping, typeParameterSpec);
					// plain typename spec in the front
					string typeRef = typeSpec.Substring(0, idx);
					return tm.FindType(mapping, XName.Get(typeRef, markupNamespaceMapping), list);
				}
				else
					throw new MarkupParserException("Invalid type specification: " +
						"Unmatched opening parenthesis in type string " + typeSpec);
			}
			else
			{
				// primitive type, or something without generic parameters 
				return tm.FindType(mapping, XName.Get(typeSpec, markupNamespaceMapping), null);
			}
		}

		/// <summary>
		/// Splits an argument list only at commas that sit at parenthesis depth zero, so nested
		/// generic arguments stay in one chunk. Each chunk is resolved with GetType, which can
		/// recurse back into GetMappedReference. Trace of "a:X, b:Y(c:Z)": the ',' at depth 0 takes
		/// "a:X"; '(' raises depth to 1; the matching ')' brings it back to 0 and takes "b:Y(c:Z)"
		/// including the ')'; minStep then reaches the end and the loop stops with two types. Blank
		/// chunks are skipped, so "" yields an empty list.
		/// </summary>
		[NotNull]
		public static List<Type> ParseGenericType(IParseContext a, string typeParameterSpec)
		{
			List<Type> res = new List<Type>();
			int depth = 0;
			// position from which to look for the next separator
			int minStep = 0;
			// Start of the chunk not yet resolved. It moves only when a chunk is taken at depth
			// zero, so separators inside parentheses leave it in place.
			int lastpos = 0;
			while (minStep < typeParameterSpec.Length)
			{
				int idx = typeParameterSpec.IndexOfAny(new[] { ',', '(', ')' }, minStep);
				if (idx >= 0)
				{
					char c = typeParameterSpec[idx];

					switch (c)
					{
					case '(':      // opening paren
						depth++;
						minStep = idx + 1;
						break;
					case ')':
						depth--;
						// The closing paren of a top-level argument ends that chunk, and the ')'
						// is kept so GetMappedReference still sees the argument's own list.
						if (depth == 0)
						{
							// found the matching list of type arguments
							string item = typeParameterSpec.Substring(lastpos, idx - lastpos + 1).Trim();
							if (!string.IsNullOrEmpty(item))
							{
								res.Add(GetType(a, item));
							}
							lastpos = idx + 1;
						}
						minStep = idx + 1;
						break;
					case ',':
						if (depth == 0)
						{
							// split when not within parentheses
							string item = typeParameterSpec.Substring(lastpos, idx - lastpos).Trim();
							if (!string.IsNullOrEmpty(item))
							{
								res.Add(GetType(a, item));
							}
							lastpos = idx + 1;
						}
						minStep = idx + 1;
						break;
					default:
						// IndexOfAny searches only for the three characters handled above, so this
						// case is reached only if the search set and the cases stop matching.
						throw new NotSupportedException();
					}
				}
				else
				{
					// No separator remains, so whatever follows the last taken chunk is the final
					// argument.
					string item = typeParameterSpec.Substring(lastpos).Trim();
					if (!string.IsNullOrEmpty(item))
					{
						// parse and stop, this is the last chunk
						res.Add(GetType(a, item));
					}
					break;
				}
			}
			return res;
		}

		/// <summary>
		/// The serializer found for valueType may be null; in that case only a markup extension can
		/// produce the value.
		/// </summary>
		public static object ParseValue(IParseContext a, string value, Type valueType, bool allowMarkupExtension)
		{
			PropertyMappingContext ctx = new PropertyMappingContext(a);
			ValueSerializer serializer = ValueSerializer.GetSerializerFor(valueType, ctx);
			return ParseValueInternal(ctx, value, serializer, allowMarkupExtension);
		}

		private static object ParseValueInternal(PropertyMappingContext ctx, string value, [CanBeNull] ValueSerializer serializerCandidate, bool allowMarkupExtension)
		{
			// Markup extension text is tried first when allowed. The MarkupExtension serializer
			// parses it into an extension whose ProvideValue supplies the result, so the type's
			// own serializer never sees that text.
			if (allowMarkupExtension)
			{
				ValueSerializer valueSerializer = ValueSerializer.GetSerializerFor(typeof(MarkupExtension), ctx);
				if (valueSerializer != null && valueSerializer.CanConvertFromString(value, ctx) &&
				    valueSerializer.ConvertFromString(value, ctx) is MarkupExtension mex)
				{
					return mex.ProvideValue(ctx);
				}
			}
			string valueString = value;
			// A leading "{}" escapes a literal that begins with a curly bracket, so "{}{abc}" is
			// converted as "{abc}". It is removed only after the extension attempt.
			if (value.StartsWith("{}"))
			{
				// this is a string that is supposed to start with a curly bracket
				valueString = value.Substring(2);
			}
			if (serializerCandidate != null && serializerCandidate.CanConvertFromString(valueString, ctx))
			{
				return serializerCandidate.ConvertFromString(valueString, ctx);
			}
			// Reached when there is no serializer or it refuses the text.
			throw new MarkupParserException("Unable to convert value " + valueString, null);
		}

		public static void SetProperty(IParseContext a, string value, object target, string qname, bool allowMarkupExtension)
		{
			// The property is looked up on the target object, by normalized name when IgnoreCase
			// is set. A missing property, or one that fails IsFullSpec, is reported as absent.
			Property property = FindProperty(a, target, null, qname);
			if (property == null || !property.IsFullSpec())
			{
				throw new MarkupParserException("No property " + qname + " in type " + target.GetType(), null);
			}

			// Instance is set to the target so that the property's serializer and any extension
			// can see the object being filled.
			PropertyMappingContext ppc = new PropertyMappingContext(a) { Instance = target };
			ValueSerializer serializerCandidate = PropertyValueSerializer.GetValueSerializerForProperty(property, ppc);
			object val = ParseValueInternal(ppc, value, serializerCandidate, allowMarkupExtension);
			property.SetValue(target, val);
		}

		#region Serialization

		/// <summary>
		/// Search order: the provider attached to the property, then the property's type converter,
		/// then the value itself and its declared property type through FindProviderForValue. The
		/// first candidate CanProvide accepts wins. A null value never gets an extension.
		/// </summary>
		[CanBeNull]
		private static IMarkupExtensionProvider FindProviderForProperty([NotNull] ITypeDescriptorContext ctx, [NotNull] Property property, object owner, object value)
		{
			if (value == null)
			{
				return null;
			}
			IMarkupExtensionProvider prop = property.MarkupExtensionProvider;
			if (prop != null && CanProvide(ctx, prop, value))
			{
				return prop;
			}
			TypeConverter converter = property.TypeConverter;
			if (converter != null)
			{
				prop = FindProviderForConverter(ctx, converter, value);
				if (prop != null)
				{
					return prop;
				}
			}
			return FindProviderForValue(ctx, value, property.Type);
		}

		/// <summary>
		/// Search order: a static member reference when shared references are on, a provider looked
		/// up from a value that is an ILookupProvider, the value itself as a provider, then the
		/// PropertyMapping entry for valueType and its converter. CanProvide also needs the
		/// IWriteContext, so without one this method always returns null.
		/// </summary>
		[CanBeNull]
		private static IMarkupExtensionProvider FindProviderForValue([NotNull] ITypeDescriptorContext ctx, [NotNull] object value, [NotNull] Type valueType)
		{
			IMarkupExtensionProvider prop;
			IWriteContext pm = ctx.GetService(typeof(IWriteContext)) as IWriteContext;
			if (pm != null && pm.GetValue<bool>(SerializationKeys.SharedReferences))
			{
				StaticMemberExtensionProvider staticProvider = new StaticMemberExtensionProvider();
				if (staticProvider.CanProvideMarkupExtension(pm, value))
				{
					return staticProvider;
				}
			}

			if (value is ILookupProvider lookup)
			{
				prop = ContextLookup.SafeLookup<IMarkupExtensionProvider>(lookup);
				if (prop != null && CanProvide(ctx, prop, value))
				{
					return prop;
				}
			}

			prop = value as IMarkupExtensionProvider;
			if (prop != null && CanProvide(ctx, prop, value))
			{
				return prop;
			}

			if (pm == null)
			{
				return null;
			}

			PropertyMapping.TypeEntry typeEntry = ContextLookup.Lookup<PropertyMapping>(pm).GetTypeEntry(valueType);
			prop = typeEntry.GetMarkupExtensionProvider();
			if (prop != null && CanProvide(ctx, prop, value))
			{
				return prop;
			}
			TypeConverter converter = typeEntry.GetTypeConverter();
			return FindProviderForConverter(ctx, converter, value);
		}

		/// <summary>
		/// A converter is used directly if it is itself a provider. Otherwise, if it can convert to
		/// MarkupExtension, it is wrapped in an adapter bound to ctx. The adapter is returned
		/// without a CanProvide check, so callers test it before use.
		/// </summary>
		[CanBeNull]
		private static IMarkupExtensionProvider FindProviderForConverter([NotNull] ITypeDescriptorContext ctx, [CanBeNull] TypeConverter converter, [NotNull] object value)
		{
			IMarkupExtensionProvider prop = converter as IMarkupExtensionProvider;
			if (prop != null && CanProvide(ctx, prop, value))
			{
				return prop;
			}
			if (converter != null && converter.CanConvertTo(ctx, typeof(MarkupExtension)))
			{
				return new TypeConverterMarkupExtensionProvider(ctx, converter);
			}
			return null;
		}

		/// <summary>
		/// Every candidate is tested against the IWriteContext service, so a context without that
		/// service rejects all providers.
		/// </summary>
		private static bool CanProvide([NotNull] ITypeDescriptorContext ctx, [NotNull] IMarkupExtensionProvider provider, [NotNull] object value)
		{
			IWriteContext pm = ctx.GetService(typeof(IWriteContext)) as IWriteContext;
			return pm != null && provider.CanProvideMarkupExtension(pm, value);
		}

		/// <summary>
		/// Returns a value serializer that also records references to shared objects. 
		/// Returns null if the value has to be written as a reference.
		/// </summary>
		[CanBeNull]
		internal static ValueSerializer GetFullValueSerializer([NotNull] IWriteContext tm, [NotNull] Property property, [NotNull] IValueSerializerContext ctx, object owner, object instance)
		{
			ValueSerializer valueSerializer = PropertyValueSerializer.GetValueSerializerForProperty(property, ctx);

			if (tm.GetValue<bool>(SerializationKeys.SharedReferences))
			{
				ISharedPropertyMapper sharedPropsMapper = ContextLookup.Lookup<ISharedPropertyMapper>(tm);
				// In mode 2, an instance that the shared-property mapper already has as a
				// reference gets null, so it is written as a reference; any other value uses the
				// plain property serializer.
				if (tm.GetValue<int>(ConfigurationKeys.SharedPropertyReferenceMode) == 2)
				{
					// the value is already a shared reference: don't serialize it as a plain value
					if (instance != null && sharedPropsMapper.GetReference(tm, instance) != null)
					{
						return null;
					}
					return valueSerializer;
				}

				// In other modes the serializer is wrapped so that each string conversion
				// registers the value as used. With no property serializer there is nothing to
				// wrap, and the result is null.
				if (valueSerializer != null)
				{
					return new SharedReferenceSerializer(sharedPropsMapper, valueSerializer);
				}
				return null;
			}

			return valueSerializer;
		}

		[CanBeNull]
		internal static MarkupExtension CreatePropertyReferenceExtension([NotNull] IWriteContext context, [NotNull] object propInstance)
		{
			// Since no property is involved, the search starts from the value's runtime type. The
			// check below is still needed because a converter adapter comes back unchecked.
			IMarkupExtensionProvider sharedRef = FindProviderForValue(new WriteTypeDescriptorContext(context) { Instance = propInstance }, propInstance, propInstance.GetType());
			if (sharedRef != null && sharedRef.CanProvideMarkupExtension(context, propInstance))
			{
				return sharedRef.GetMarkupExtension(context, propInstance);
			}
			return null;
		}

		/// <summary>
		/// Unless the mode is 1, a value the mapper already knows as shared becomes a
		/// GraphMLReferenceExtension naming its key, ahead of any provider. SafeLookup lets a
		/// context without a shared mapper fall through to the property-based search.
		/// </summary>
		[CanBeNull]
		internal static MarkupExtension CreatePropertyReferenceExtension([NotNull] IWriteContext context, [NotNull] Property property, object owner, object instance)
		{
			if (context.GetValue<int>(ConfigurationKeys.SharedPropertyReferenceMode) != 1)
			{
				ISharedPropertyMapper referenceMapper = ContextLookup.SafeLookup<ISharedPropertyMapper>(context);
				if (referenceMapper != null)
				{
					ReferenceKey referenceKey = referenceMapper.GetReference(context, instance);
					if (referenceKey != null)
					{
						// return a markup extension that points to the shared resource
						return new GraphMLReferenceExtension { ResourceKey = referenceKey.Name };
					}
				}
			}

			IMarkupExtensionProvider markupExtension =
				FindProviderForProperty(new WriteTypeDescriptorContext(context) { Instance = instance, Owner = owner }, property, owner, instance);
			if (markupExtension != null && markupExtension.CanProvideMarkupExtension(context, instance))
			{
				return markupExtension.GetMarkupExtension(context, instance);
			}
			return null;
		}

		#endregion

		/// <summary>
		/// With IgnoreCase, every property of target (or of targetType when target is null) is
		/// compared by normalized name and the first match wins; for example, "line_width" and
		/// "LineWidth" both normalize to "linewidth". Without IgnoreCase the lookup is exact. A
		/// non-null target always takes precedence over targetType.
		/// </summary>
		internal static Property FindProperty(IParseContext context, object target, Type targetType, string name)
		{
			PropertyMapping pm = ContextLookup.Lookup<PropertyMapping>(context);
			if (context.GetValue<bool>(ConfigurationKeys.IgnoreCase))
			{
				string normalizedName = NormalizeIfIgnoreCase(context, name);
				IEnumerable<Property> properties = target != null ? pm.GetProperties(target) : pm.GetProperties(targetType);
				return properties.FirstOrDefault(p => NormalizeIfIgnoreCase(context, p.Name) == normalizedName);
			}
			if (target != null)
			{
				return pm.GetProperty(target, name);
			}
			return pm.GetProperty(targetType, name);
		}

		internal static string NormalizeIfIgnoreCase(IParseContext context, string name)
		{
			if (!context.GetValue<bool>(ConfigurationKeys.IgnoreCase))
			{
				return name;
			}
			return Normalize(name);
		}

		/// <summary>
		/// Lowercases with the invariant culture and removes underscores, so "Line_Width" becomes
		/// "linewidth". Null stays null.
		/// </summary>
		internal static string Normalize(string n)
		{
			if (n == null)
			{
				return null;
			}
			return n.Length == 0 ? "" : n.ToLowerInvariant().Replace("_", "");
		}

		/// <summary>
		/// Provides a static member reference for values that are registered as static values.
		/// </summary>
		private sealed class StaticMemberExtensionProvider : IMarkupExtensionProvider
		{
			public bool CanProvideMarkupExtension(IWriteContext context, object value)
			{
				return ContextLookup.Lookup<IStaticValueMapper>(context).IsStaticValue(value);
			}

			public MarkupExtension GetMarkupExtension(IWriteContext context, object value)
			{
				// The value is written as a Static extension that carries the registered member's
				// owner type and name. MemberNameSerializer then writes them joined as
				// "Type.Member".
				Property property = ContextLookup.Lookup<IStaticValueMapper>(context).GetStaticProperty(value);
				return new zaldaNia.Markup.Primitives.StaticExtension(property.OwnerType, property.Name);
			}
		}

		/// <summary>
		/// Decorates another serializer: converting to a string first registers the value with the
		/// shared-property mapper, then delegates. CanConvertToString also requires an
		/// IWriteContext, so that the registration can take place.
		/// </summary>
		private sealed class SharedReferenceSerializer : ValueSerializer
		{
			[NotNull] private readonly ISharedPropertyMapper mapper;
			[NotNull] private readonly ValueSerializer ser;

			public SharedReferenceSerializer([NotNull] ISharedPropertyMapper mapper, [NotNull] ValueSerializer ser)
			{
				this.mapper = mapper;
				this.ser = ser;
			}

			public override bool CanConvertToString(object value, IValueSerializerContext context)
			{
				return ser.CanConvertToString(value, context) && context.GetService(typeof(IWriteContext)) != null;
			}

			public override string ConvertToString(object value, IValueSerializerContext context)
			{
				if (context.GetService(typeof(IWriteContext)) is IWriteContext pm)
				{
					mapper.RegisterUse(pm, value);
				}
				return ser.ConvertToString(value, context);
			}
		}
	}
}
