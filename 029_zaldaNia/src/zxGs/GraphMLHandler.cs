/*
 * Turns XAML-style XML elements into objects. DeserializeObject resolves an element to a type,
 * preferring a matching markup extension type. It then either parses the element's lone text as a
 * value, or creates an instance and fills its properties. Attributes are applied first, then
 * property elements and content children, and all of these share one set of property names so that
 * setting a property twice raises an error. Content goes to the content property or, for
 * collection instances, into the collection itself, with dictionary keys read from Key attributes
 * or Key child elements. Within the property loops, errors are wrapped in GraphMLParseException
 * and dropped when the IgnoreErrors setting is on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Linq;
using zaldaNia.GraphML;
using zaldaNia.Utils;

#nullable enable

namespace zxGs {
	/// <summary>
	/// Creates instances from XAML-style markup elements and assigns their properties.
	/// </summary>
	public sealed class GraphMLHandler {
		/// <summary>
		/// Namespace checked, along with both markup namespaces, when matching Key and Shared
		/// attributes and Key child elements.
		/// </summary>
		private const string XamlXmlNs = "http://schemas.microsoft.com/winfx/2006/xaml";
		/// <summary>
		/// Namespace of the Freeze attribute; every attribute in it is skipped when attributes are
		/// assigned as properties.
		/// </summary>
		private const string XamlPresentationOptionsNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation/options";
		/// <summary>
		/// Both markup versions are accepted for TypeArguments, Key and Shared, and this one is
		/// always checked before the 2.0 one.
		/// </summary>
		private const string Markup3Namespace = "http://www.zaldania.com/xml/jalsatro-common/markup/3.0";
		private const string Markup2Namespace = "http://www.zaldania.com/xml/jalsatro-common/markup/2.0";

		/// <summary>
		/// Only reachable through Instance, so every caller shares the same stateless handler.
		/// </summary>
		private GraphMLHandler() {}
		
		/// <summary>
		/// Gets the singleton instance of <see cref="GraphMLHandler"/>.
		/// </summary>
		[NotNull] public static readonly GraphMLHandler Instance = new GraphMLHandler();

		#region Elements

		/// <summary>
		/// Deserializes an instance from the given XML element.
		/// </summary>
		/// <returns>
		/// The instance being represented by <paramref name="element"/>.
		/// </returns>
		[CanBeNull]
		public object? DeserializeObject([NotNull] IParseContext context, [NotNull] XElement element) {
			// Both names are checked before any lookup, so an element without a namespace fails
			// here rather than during type resolution.
			var namespaceUri = element.GetNamespaceName();
			var localName = element.GetLocalName();
			if (string.IsNullOrEmpty(localName)) {
				throw new GraphMLParseException("Local name of element is null or empty");
			}
			if (string.IsNullOrEmpty(namespaceUri)) {
				throw new GraphMLParseException("XML namespace of element is null or empty");
			}
			// The element gets its own prefix resolver, chained to the parent resolver only when
			// that parent is not itself an element resolver; LINQ to XML prefix lookup already
			// walks the ancestors.
			var parentResolver = context.Lookup<INamespacePrefixResolver>();
			var resolver = new ElementNamespaceResolver(element, parentResolver is ElementNamespaceResolver ? null : parentResolver);
			// Properties, type arguments and the markup extension's service provider all use
			// providerContext, which carries this element's resolver, while type resolution below
			// still uses the incoming context.
			var providerContext = new ChildParseContext(context);
			providerContext.SetLookup<INamespacePrefixResolver>(resolver);
			var typeResolver = context.LookupRequired<IXmlTypeResolver>();
			var freeze = element.FindAttribute("Freeze", XamlPresentationOptionsNamespace);
			var freezeResult = false;
			if (freeze != null) {
				// XmlConvert accepts only "true", "false", "1" or "0"; any other value throws a
				// FormatException here, outside the try blocks, so it is not wrapped.
				freezeResult = XmlConvert.ToBoolean(freeze.Value);
			}

			var typeArgumentsAttribute = element.FindAttribute("TypeArguments", Markup3Namespace) ??
					element.FindAttribute("TypeArguments", Markup2Namespace);
			List<Type>? typeArguments = null;
			if(typeArgumentsAttribute != null) {
				// Parsed with providerContext so that prefixes inside the argument list resolve
				// against this element's declarations.
				typeArguments = providerContext.ParseTypeArguments(typeArgumentsAttribute.Value);
			}
			// a markup extension for the element name takes precedence over the type itself
			var type = typeResolver.ResolveType(context, XName.Get(localName + "Extension", namespaceUri), typeArguments) ??
					typeResolver.ResolveType(context, element.Name, typeArguments);
			// Neither the Extension-suffixed name nor the plain name resolved, for example neither
			// FooExtension nor Foo.
			if (type == null) {
				throw new GraphMLParseException("Unable map XML element " + localName + " to a type", null);
			}

			object? instance;
			try {
				var textContent = GetTextNodes(element);
				// Exactly one text or CDATA child and no content property on the type means the
				// whole element is a value, e.g. a Double element holding 3.5; its other
				// attributes and child elements are not read on this path.
				if (textContent.Count() == 1 && context.LookupRequired<ITypeInfoProvider>().GetTypeInfo(type).GetContentProperty() == null) {
					instance = context.ParseValue(textContent.First().GetText(), type, false);
					return Freeze(instance, freezeResult);
				}
				// The true argument lets types with a non-public parameterless constructor be
				// created.
				instance = Activator.CreateInstance(type, true);
			} catch (Exception e) {
				throw new GraphMLParseException("Unable to instantiate type " + type.FullName, e);
			}

			try {
				// BeginInit and EndInit bracket all property assignment; if InitializeProperties
				// throws, EndInit is not called.
				var supportInitialize = instance as ISupportInitialize;
				if (supportInitialize != null) {
					supportInitialize.BeginInit();
				}
				InitializeProperties(providerContext, element, instance!);
				if (supportInitialize != null) {
					supportInitialize.EndInit();
				}
				var markupExtension = instance as MarkupExtension;
				if (markupExtension != null) {
					// For a markup extension the caller gets the provided value, not the extension
					// object, and Freeze applies to that value.
					var result = markupExtension.ProvideValue(new ServiceProvider(providerContext));
					return Freeze(result, freezeResult);
				}
				return Freeze(instance, freezeResult);
			} catch(GraphMLParseException) {
				// Parse exceptions pass through unchanged; anything else is wrapped once with a
				// message prefix.
				throw;
			} catch(Exception e) {
				throw new GraphMLParseException("Error parsing properties: " + e.Message, e);
			}
		}

		/// <summary>
		/// Freezes only when the attribute asked for it and the value is a Freezable that can be
		/// frozen; null and every other value come back as they are.
		/// </summary>
		private static object? Freeze(object? value, bool freeze) {
			if(freeze && value is Freezable freezable && freezable.CanFreeze) {
				freezable.Freeze();
			}
			return value;
		}

		#endregion

		#region Properties

		private void InitializeProperties(
				[NotNull] IParseContext context,
				[NotNull] XElement element,
				[NotNull] object instance) {
			// One shared set, filled first by attributes and then by child elements, so a property
			// given as both an attribute and a property element is reported as a duplicate.
			var properties = new HashSet<string>();
			SetKey(context, element, instance, properties);
			ParseGraphMLElement(context, element, instance, properties);
		}

		private void ParseGraphMLElement(
				[NotNull] IParseContext context,
				[NotNull] XElement element,
				[NotNull] object instance, [NotNull] ISet<string> ignoredProperties) {
			IList<XNode> childContent = new List<XNode>();

			var elementType = element.GetLocalName();
			// The content property is looked up on the runtime type of the instance, which may be
			// a subtype of the resolved type.
			var contentProperty = context.LookupRequired<ITypeInfoProvider>().GetTypeInfo(instance.GetType()).GetContentProperty(instance);
			foreach (var child in element.GetChildNodes())
			{
				switch (child.NodeType)
				{
					case XmlNodeType.Element:
						var childElement = (XElement) child;
						var childName = childElement.GetLocalName();
						var dotIndex = childName.LastIndexOf('.');
						// No dot, or a dot at index 0, means content: "Button.Content" has its
						// last dot at 6 and is a property element, while ".Foo" counts as content.
						if (dotIndex <= 0) {
							if (childName == "Key") {
								var keyNamespace = childElement.GetNamespaceName();
								// keys are read by the enclosing dictionary
								if (keyNamespace == Markup3Namespace || keyNamespace == Markup2Namespace || keyNamespace == XamlXmlNs) {
									// A Key element in a markup or XAML namespace belongs to the enclosing
									// dictionary entry and is read by GetGraphMlKey, not treated
									// as content here.
									continue;
								}
							}
							childContent.Add(child);
							continue;
						}

						// Only the part after the last dot is recorded, so "Grid.Row" records
						// "Row" and two property elements with the same short name but different
						// owner types count as duplicates.
						var childPropertyName = childName.Substring(dotIndex + 1);
						if (!ignoredProperties.Add(childPropertyName))
						{
							throw new GraphMLParseException("Duplicate property " + childPropertyName);
						}

						try {
							var typeName = childName.Substring(0, dotIndex);
							// The owner name must equal the element's local name exactly, e.g.
							// "Button.Width" inside a Button element; any other owner is handled
							// as an attached property.
							if (typeName == elementType)
							{
								var property = context.FindProperty(instance, null, childPropertyName);
								if (property != null) {
									IList<XNode> propertyContent = new List<XNode>();
									// Comments are dropped so that a commented property element
									// still counts as having a single value node.
									foreach (var node in childElement.GetChildNodes()) {
										if (node.NodeType != XmlNodeType.Comment) {
											propertyContent.Add(node);
										}
									}
									// Non-null only when the single node is an element whose
									// deserialized value fits the property type.
									var value = DirectParseIfPossible(context, propertyContent, property.Type);
									if (property.Type == typeof(string)) {
										// String properties take the direct value, or else the
										// element's combined text with a leading "{}" escape
										// removed.
										property.SetValue(instance, value ?? ExtractStringFromTextNode(childElement.Value));
									} else if (property.CanWrite() && value != null) {
										property.SetValue(instance, value);
									} else if (CanModifyCollectionContent(context, instance, property) &&
											ComputeVisibility(context, instance, property, ReferenceEquals(property, contentProperty)) == DesignerSerializationVisibility.Content) {
										AssignContentProperty(context, propertyContent, instance, property);
									} else if (propertyContent.Count == 0) {
										// An empty property element is set from an empty string,
										// e.g. an empty Name element sets Name to "".
										ParseContent(context, new XText(string.Empty), instance, property);
									} else if (propertyContent.Count == 1) {
										ParseContent(context, propertyContent.First(), instance, property);
									} else {
										// More than one node remains, but the property is neither
										// writable with a direct value nor a modifiable
										// collection.
										throw new GraphMLParseException("Element " + childElement.Name + " has collection content for non-collection property " + property.Name, null);
									}
								} else if (!context.GetSetting<bool>(ParsingOption.IgnoreErrors)) {
									throw new GraphMLParseException("No property " + childPropertyName + " in type " + instance.GetType(), null);
								}
							} else {
								ParseProperty(
										context, instance, childElement, typeName, childElement.GetNamespaceName(), childPropertyName);
							}
						} catch (GraphMLParseException) {
							// With IgnoreErrors on, the failing property is skipped and the loop
							// continues with the next child.
							if(!context.GetSetting<bool>(ParsingOption.IgnoreErrors)) {
								throw;
							}
						} catch (Exception e) {
							if(!context.GetSetting<bool>(ParsingOption.IgnoreErrors)) {
								throw new GraphMLParseException("Error parsing property: " + childName + ": " + e.Message, e);
							}
						}
						continue;
					// CDATA and text become content; comments and every other node type are
					// discarded by the default branch.
					case XmlNodeType.CDATA:
						childContent.Add(child);
						continue;
					case XmlNodeType.Text:
						childContent.Add(child);
						continue;
					default:
						continue;
				}
			}

			// Content is handled after all property elements, so the content property's name is
			// added to the set last.
			if (childContent.Count > 0) {
				if (contentProperty != null)
				{
					// Fails when the content property was already set, e.g. by an attribute of the
					// same name and also through child content.
					if(!ignoredProperties.Add(contentProperty.Name)) {
						throw new GraphMLParseException("Duplicate property " + contentProperty.Name);
					}
					try {
						var value = DirectParseIfPossible(context, childContent, contentProperty.Type);
						if (contentProperty.CanWrite() && value != null) {
							contentProperty.SetValue(instance, value);
						} else if (CanModifyCollectionContent(context, instance, contentProperty) &&
								ComputeVisibility(context, instance, contentProperty, true) == DesignerSerializationVisibility.Content) {
							AssignContentProperty(context, childContent, instance, contentProperty);
						} else if (childContent.Count == 1) {
							// Single node that could not be assigned directly: text is converted
							// by name and an element is deserialized.
							ParseContent(context, childContent[0], instance, contentProperty);
						} else {
							throw new GraphMLParseException("Element " + element.Name.LocalName + " has collection content for non-collection property " + contentProperty.Name, null);
						}
					} catch (GraphMLParseException) {
						if(!context.GetSetting<bool>(ParsingOption.IgnoreErrors)) {
							throw;
						}
					} catch (Exception e) {
						if(!context.GetSetting<bool>(ParsingOption.IgnoreErrors)) {
							throw new GraphMLParseException("Error parsing content property: " + e.Message, e);
						}
					}
				}
				else if(Property.IsCollection(instance.GetType()))
				{
					try {
						ParseCollectionContent(context, childContent, instance);
					} catch (GraphMLParseException) {
						if(!context.GetSetting<bool>(ParsingOption.IgnoreErrors)) {
							throw;
						}
					} catch (Exception e) {
						if(!context.GetSetting<bool>(ParsingOption.IgnoreErrors)) {
							throw new GraphMLParseException("Error parsing collection content: " + e.Message, e);
						}
					}
				}
			}
		}

		/// <summary>
		/// "{}" escapes text that would otherwise start with a brace, e.g. "{}{Hello}" becomes
		/// "{Hello}".
		/// </summary>
		private string ExtractStringFromTextNode(string text) {
			if (text.StartsWith("{}"))
				return text.Substring(2);
			return text;
		}

		/// <summary>
		/// The result depends only on the property's own DesignerSerializationVisibility.
		/// </summary>
		private DesignerSerializationVisibility ComputeVisibility([NotNull] IParseContext context, [NotNull] object owner, [NotNull] Property property, bool isPrimaryContent) {
			return property.GetSerializationVisibility();
		}

		/// <summary>
		/// If there is only one child which is an element then try to parse it directly.
		/// </summary>
		private static object? DirectParseIfPossible([NotNull] IParseContext context, [NotNull] IList<XNode> childContent, [NotNull] Type targetType) {
			// Null is returned both when direct parsing does not apply and when the result is null
			// or of the wrong type; callers treat null as "try the next way".
			if (childContent.Count == 1 && childContent.First() is XElement element)
			{
				var value = context.Deserialize<object>(element);
				if (value == null || targetType.IsInstanceOfType(value)) return value;
			}

			return null;
		}

		
		/// <summary>
		/// Looks only at direct children; text inside nested elements is not included.
		/// </summary>
		private static IEnumerable<XNode> GetTextNodes([NotNull] XContainer container)
		{
			return container.Nodes().Where(node =>
					node.NodeType == XmlNodeType.Text ||
					node.NodeType == XmlNodeType.CDATA);
		}

		#region Collections
		
		/// <summary>
		/// Parses a collection from the given content.
		/// </summary>
		/// <param name="context">context for the parsing.</param>
		/// <param name="childContents">The child content.</param>
		/// <param name="value">The value to store the parsed entries in.</param>
		private void ParseCollectionContent([NotNull] IParseContext context, [NotNull] IEnumerable<XNode> childContents, [NotNull] object value) {
			// IDictionary<,> is tested before ICollection<> because a generic dictionary also
			// implements ICollection of KeyValuePair, and its entries need keys.
			var type = GetSupportedCollectionType(value.GetType(), typeof(IDictionary<,>));

			if (type != null)  //IDictionary<,>
			{
				// The bridge calls the generic add loop with the key and value types found at run
				// time.
				new ContentParseCollectionBridge(context, childContents, value).InvokeFor1And2(type.GetGenericArguments()[0], type.GetGenericArguments()[1], this);
			} else {
				type = GetSupportedCollectionType(value.GetType(), typeof(ICollection<>));
				if (type != null)  //ICollection<>
				{
					new ContentParseCollectionBridge(context, childContents, value).InvokeFor1(type.GetGenericArguments()[0], this);
				} else if (value is IDictionary) {
					// Non-generic types fall back to the untyped dictionary and then the list add
					// loops.
					ParseUntypedDictionaryContent(context, childContents, (IDictionary)value);
				} else if (value is IList) {
					ParseUntypedCollectionContent(context, childContents, (IList)value);
				} else {
					throw new GraphMLParseException("Could not parse content for instance of type " + value.GetType());
				}
			}
		}

		/// <summary>
		/// Gets the generic collection type that the type of the value implements.
		/// </summary>
		/// <param name="valueType">The type of the object.</param>
		/// <param name="lookFor">the generic type definition of the collection to look for.</param>
		/// <returns>
		/// The matching constructed type, or <c>null</c> otherwise.
		/// </returns>
		[CanBeNull]
		internal static Type? GetSupportedCollectionType([NotNull] Type valueType, [NotNull] Type lookFor) {
			// Interfaces are searched first; if the type implements two constructed forms of
			// lookFor, the one GetInterfaces lists first is returned. Example: List<int> with
			// ICollection<> yields ICollection<int>.
			var interfaces = valueType.GetInterfaces();
			for (int i = 0; i < interfaces.Length; ++i) {
				var intf = interfaces[i];
				if (intf.IsGenericType) {
					if (intf.IsGenericTypeDefinition) {
						if (intf == lookFor) {
							return intf;
						}
					} else if (intf.GetGenericTypeDefinition() == lookFor) {
						return intf;
					}
				}
			}
			// The base-class walk lets lookFor also be a generic class; IsSubclassOf is false for
			// object itself and for interfaces, so these skip the walk.
			if (valueType.IsSubclassOf(typeof(object)))
			{
				Type? type = valueType;
				while (type != typeof(object) && type != null)
				{
					if (type.IsGenericType)
					{
						if (type.IsGenericTypeDefinition) {
							if (type == lookFor) {
								return type;
							}
						} else if (type.GetGenericTypeDefinition() == lookFor) {
							return type;
						}
					}
					type = type.BaseType;
				}
			}

			return null;
		}
		
		/// <summary>
		/// Returns whether the given object can contain items that can be modified.
		/// </summary>
		/// <returns>
		/// true if the given object can have items added to it.
		/// </returns>
		private static bool CanModifyCollectionContent([NotNull] IParseContext context, [NotNull] object instance, [NotNull] Property property) {
			// Decided from the declared property type alone, not from the value currently stored
			// in the property.
			var type = property.Type;
			if (typeof(IList).IsAssignableFrom(type)) {
				return true;
			}
			if (typeof(IDictionary).IsAssignableFrom(type)) {
				return true;
			}
			if (GetSupportedCollectionType(type, typeof(IDictionary<,>)) != null) {
				return true;
			}
			if (GetSupportedCollectionType(type, typeof(ICollection<>)) != null) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Parses a content from childContents into the given value.
		/// </summary>
		private static void ParseContent([NotNull] IParseContext context, [NotNull] XObject childContent, [NotNull] object owner, [NotNull] Property property) {
			try {
				// Only plain text goes through SetProperty by name; CDATA has its own node type
				// and is deserialized like an element.
				if (childContent.NodeType == XmlNodeType.Text) {
					string name = property.Name;
					string text = ((XText)childContent).Value;
					context.SetProperty(text, owner, name, false);
				} else {
					var value = context.Deserialize<object>(childContent);
					property.SetValue(owner, value);
				}
			} catch (Exception e) {
				// Every exception, including a GraphMLParseException, is wrapped again with the
				// property name.
				throw new GraphMLParseException("Error parsing property " + property.Name + ": " + e.Message, e);
			}
		}

		/// <summary>
		/// Assigns content to the instance.
		/// </summary>
		private void AssignContentProperty([NotNull] IParseContext context, [NotNull] IEnumerable<XNode> content, [NotNull] object instance, [NotNull] Property property) {
			// Items are added to the collection already held by the property; it is neither
			// replaced nor cleared, so the getter must return an existing instance.
			var value = property.GetValue(instance);
			if(value == null) {
				throw new GraphMLParseException("Cannot assign collection content to collection value for" + property.Name, null);
			}
			ParseCollectionContent(context, content, value);
		}

		private static void ParseUntypedCollectionContent([NotNull] IParseContext context, [NotNull] IEnumerable<XNode> childContents, [NotNull] IList creator) {
			foreach (var node in childContents)
			{
				if (node == null) continue;
				// Every node, text included, is passed to Deserialize and its result added, even
				// when that result is null.
				var value = context.Deserialize<object>(node);
				creator.Add(value);
			}
		}

		private static void ParseCollectionContentGeneric<T>([NotNull] IParseContext context, [NotNull] IEnumerable<XNode> childContents, [NotNull] ICollection<T> creator) {
			foreach (var node in childContents)
			{
				if (node == null) continue;
				var value = context.Deserialize<T>(node);
				creator.Add(value);
			}
		}

		private void ParseCollectionContentGeneric<TKey, TValue>([NotNull] IParseContext context, [NotNull] IEnumerable<XNode> childContents, [NotNull] IDictionary<TKey, TValue> creator) {
			foreach (var node in childContents)
			{
				// Only elements can be dictionary entries; text between entries is skipped.
				if (!(node is XElement entry)) continue;
				var value = context.Deserialize<TValue>(entry);
				var key = GetGraphMlKey<TKey>(context, entry);
				// Add on a dictionary rejects a key that is already present, and that error
				// reaches the caller's IgnoreErrors handling.
				creator.Add(key, value);
			}
		}

		private static void ParseUntypedDictionaryContent([NotNull] IParseContext context, [NotNull] IEnumerable<XNode> childContents, [NotNull] IDictionary creator) {
			foreach (var node in childContents)
			{
				if (!(node is XElement entry)) continue;
				var value = context.Deserialize<object>(entry);
				var key = GetGraphMlKey<object>(context, entry);
				creator.Add(key, value);
			}
		}

		/// <summary>
		/// Example: a Brush element with x:Key="accent" gets the key parsed from "accent" as TKey.
		/// Attributes are tried in the order 3.0, 2.0, then XAML, before any Key child element.
		/// </summary>
		private static TKey GetGraphMlKey<TKey>([NotNull] IParseContext context, [NotNull] XElement entry)
		{
			var key = entry.FindAttribute("Key", Markup3Namespace) ?? 
				  entry.FindAttribute("Key", Markup2Namespace) ??
				  entry.FindAttribute("Key", XamlXmlNs);
			if (key != null) return (TKey)context.ParseValue(key.Value, typeof(TKey), true);
			
			foreach (var child in entry.GetChildNodes())
			{
				if (!(child is XElement)) continue;
				var childElement = (XElement)child;
				if (childElement.GetLocalName() == "Key") {
					var keyNamespace = childElement.GetNamespaceName();
					if (keyNamespace == Markup3Namespace || keyNamespace == Markup2Namespace || keyNamespace == XamlXmlNs) {
						// The key is the first element inside the Key element, so a Key element
						// with no element child has nothing to deserialize.
						return context.Deserialize<TKey>(childElement.GetFirstElement());
					}
				}
			}
			// An entry without any key cannot be added to a dictionary, so it is always an error.
			throw new GraphMLParseException(
				"Did not find x:Key for " + entry);
		}


		#endregion

		#region Keys
		/// <summary>
		/// Key and Shared attributes, namespace declarations and presentation-options attributes
		/// (Freeze is read earlier) are not properties; every other attribute is assigned.
		/// </summary>
		private static void SetKey([NotNull] IParseContext context, [NotNull] XElement element, [NotNull] object instance, ISet<string> ignoredProperties) {
			foreach (var attribute in element.Attributes())
			{
				if (attribute.Name == (XNamespace) Markup3Namespace + "Key" || attribute.Name == (XNamespace) Markup2Namespace + "Key" || attribute.Name == (XNamespace) XamlXmlNs + "Key")
					continue;
				if (attribute.Name == (XNamespace) Markup3Namespace + "Shared" || attribute.Name == (XNamespace) Markup2Namespace + "Shared" || attribute.Name == (XNamespace) XamlXmlNs + "Shared")
					continue;
				if (attribute.IsNamespaceDeclaration)
					continue;
				
				if (XamlPresentationOptionsNamespace == attribute.GetNamespaceName())
					continue;

				try {
					ParseAttributeProperty(context, instance, attribute, ignoredProperties);
				} catch (GraphMLParseException) {
					if(!context.GetSetting<bool>(ParsingOption.IgnoreErrors)) {
						throw;
					}
				} catch (Exception e) {
					if(!context.GetSetting<bool>(ParsingOption.IgnoreErrors)) {
						// The attribute's full name, namespace included, is put into the error
						// message.
						throw new GraphMLParseException("Error parsing property " + attribute.Name + ": " + e.Message, e);
					}
				}
			}
		}

		private static void ParseAttributeProperty([NotNull] IParseContext context, [NotNull] object instance, [NotNull] XAttribute attribute,
				ISet<string> ignoredProperties) {
			var propertyName = attribute.Name.LocalName;
			// The full local name is recorded, e.g. "Grid.Row" rather than "Row", and the name is
			// recorded before parsing, so a failed attribute still blocks a later property element
			// with the same name.
			if (ignoredProperties.Add(propertyName))
			{
				var value = attribute.Value;
				// Splits at the first dot, so "Grid.Row" gives type "Grid" and property "Row".
				var index = propertyName.IndexOf('.');
				if (index >= 0)
				{
					var typeName = propertyName.Substring(0, index);
					var propertyName2 = propertyName.Substring(index + 1);
					ParseProperty(context, instance, value, typeName, attribute.GetNamespaceName(), propertyName2);
				}
				else if (string.IsNullOrEmpty(attribute.GetNamespaceName()))
				{
					context.SetProperty(value, instance, propertyName, true);
				}
			} else
			{
				throw new GraphMLParseException("Duplicate property " + propertyName);
			}
		}

		/// <summary>
		/// element is either an attribute value string or a property element; both reach the static
		/// Set method of the owner type.
		/// </summary>
		private static void ParseProperty([NotNull] IParseContext context, [NotNull] object instance, [NotNull] object element,
				[NotNull] string typeName, [NotNull] string typeNamespace, [NotNull] string propertyName) {
			if (String.IsNullOrEmpty(propertyName)) { throw new GraphMLParseException("Attached property name is null or empty: " + typeName + ".", null); }
			if (String.IsNullOrEmpty(typeNamespace) || String.IsNullOrEmpty(typeName)) {
				throw new GraphMLParseException("Attached property has empty or null type or namespace specifier: " + propertyName); }
			Type? type = context.FindType(typeNamespace, typeName);
			if (type == null) {
				throw new GraphMLParseException("Unable to map attached property type " + typeName + " to a type", null);
			}
			MethodInfo? info = null;
			// If several public static two-parameter Set methods match, including inherited ones,
			// the last one in the array wins.
			var methodInfos = type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
			for (int i = 0; i < methodInfos.Length; i++)
			{
				var method = methodInfos[i];
				if (method.Name == "Set" + propertyName && method.GetParameters().Length == 2)
				{
					info = method;
				}
			}
			if (info == null) {
				throw new GraphMLParseException("No property setter for attached property " + propertyName, null);
			}

			object? value = null;
			// The setter's second parameter type drives the conversion, e.g. SetRow(element, int)
			// parses "1" as an int.
			var valueParameterType = info.GetParameters()[1].ParameterType;
			if (element is String)
			{
				value = context.ParseValue((String) element, valueParameterType, true);
			}
			else if (element is XContainer)
			{
				// Only the first child node that is no comment supplies the value; a property
				// element with no such child passes null to the setter.
				var nodes = ((XContainer) element).Nodes().Where(node => node.NodeType != XmlNodeType.Comment);
				if (nodes.Any())
				{
					var first = nodes.First();
					// Text and CDATA are converted from their string; an element is deserialized.
					if(first.NodeType == XmlNodeType.Text || first.NodeType == XmlNodeType.CDATA) {
						value = context.ParseValue(first.GetText(), valueParameterType, false);
					} else {
						value = context.Deserialize<object>(first);
					}
				}
			}

			// A static method is invoked, so the target is null and the instance is passed as the
			// first argument.
			info.Invoke(null, new[] { instance, value });
		}

		#endregion
		#endregion

		/// <summary>
		/// Holds the context, content and target collection so that the generic add loops can be
		/// called with type arguments known only at run time.
		/// </summary>
		private sealed class ContentParseCollectionBridge : TypeArgumentBridge<object, GraphMLHandler> {
			private readonly IParseContext context;
			private readonly IEnumerable<XNode> childContents;
			private readonly object collection;

			public ContentParseCollectionBridge(IParseContext context, IEnumerable<XNode> childContents, object collection) {
				this.context = context;
				this.childContents = childContents;
				this.collection = collection;
			}

			public override object? Invoke1<T>(GraphMLHandler handler) {
				// The cast is checked by GetSupportedCollectionType having found ICollection<T> on
				// the collection's type.
				ParseCollectionContentGeneric<T>(context, childContents, (ICollection<T>) collection);
				return null;
			}

			public override object? Invoke2<TKey, TValue>(GraphMLHandler handler) {
				// The dictionary loop is an instance method, so it is reached through the handler
				// passed in.
				handler.ParseCollectionContentGeneric<TKey, TValue>(context, childContents, (IDictionary<TKey, TValue>) collection);
				return null;
			}
		}

		private sealed class ElementNamespaceResolver : INamespacePrefixResolver {
			[NotNull]
			private readonly XElement element;
			private readonly INamespacePrefixResolver? parent;

			public ElementNamespaceResolver([NotNull] XElement element, [CanBeNull] INamespacePrefixResolver? parent) {
				this.element = element;
				this.parent = parent;
			}

			/// <summary>
			/// The parent resolver is asked first; the element's own declarations are used only
			/// when the parent has no prefix or an empty one.
			/// </summary>
			public string? LookupPrefix(string namespaceName) {
				string? prefix = null;
				if (parent != null) {
					prefix = parent.LookupPrefix(namespaceName);
				}
				if (!string.IsNullOrEmpty(prefix)) {
					return prefix;
				}
				return element.GetPrefixOfNamespace(namespaceName);
			}

			public string? LookupNamespace(string prefix) {
				string? namespaceName = null;
				if (parent != null) {
					namespaceName = parent.LookupNamespace(prefix);
				}
				if (!string.IsNullOrEmpty(namespaceName)) {
					return namespaceName;
				}
				// A null prefix has no namespace; the empty prefix means the element's default
				// namespace, which is the empty string when none is declared.
				if (prefix == null) {
					return null;
				}
				if (prefix.Length == 0) {
					return element.GetDefaultNamespace().NamespaceName;
				}
				// Looks up the element's own declarations and those of its ancestors; an unknown
				// prefix gives null.
				var ns = element.GetNamespaceOfPrefix(prefix);
				return ns == null ? null : ns.NamespaceName;
			}
		}
	}
}
