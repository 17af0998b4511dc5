/*
 * Contracts for turning CLR types and markup extensions into XML names and strings when GraphML is
 * written, and for resolving them back when it is parsed. The writer side works through a write
 * context, and the parser side works through a parse context. Namespace mappers and type resolvers
 * hold the registrations that later lookups use.
 */
using zaldaNia.Support.Annotations;
namespace zaldaNia.jalsaTro.GraphML.Xaml
{
	/// <summary>
	/// GetXmlTypeName is annotated never to return null, but GetClrNamespace and GetXmlNamespace
	/// may return null when no mapping matches. The three MapNamespace overloads register mappings,
	/// from a single type up to a whole CLR namespace of an assembly with a chosen prefix.
	/// </summary>
	public interface IXmlNamespaceMapper
	{
		[NotNull]
		string GetXmlTypeName([NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [NotNull] System.Type t);
		[CanBeNull]
		string GetClrNamespace([NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [NotNull] string nsUri);
		[CanBeNull]
		string GetXmlNamespace([NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [NotNull] System.Type t);
		void MapNamespace(string ns, System.Type type);
		void MapNamespace(string xmlNs, string clrNS, System.Reflection.Assembly assembly);
		void MapNamespace(string xmlNs, string prefix, string clrNS, System.Reflection.Assembly assembly);
	}
	/// <summary>
	/// CanSerialize reports whether this serializer handles the given extension. Serialize is
	/// annotated to always produce a string.
	/// </summary>
	public interface IMarkupExtensionSerializer
	{
		[NotNull]
		string Serialize([NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [NotNull] System.Windows.Markup.MarkupExtension extension);
		bool CanSerialize([NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [NotNull] System.Windows.Markup.MarkupExtension extension);
	}
	public interface IMarkupExtensionParser
	{
		[NotNull]
		System.Windows.Markup.MarkupExtension Parse([NotNull] string extensionString, [NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context);
		bool CanParse([NotNull] string extensionString, [NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context);
	}
	public interface INamespacePrefixMap
	{
		string GetPrefixOfNamespace(string ns);
		string GetNamespaceOfPrefix(string prefix);
	}
	/// <summary>
	/// GetType may return null for an unknown namespace and tag pair. MapClrNamespace and MapType
	/// add the entries it looks up.
	/// </summary>
	public interface IXmlTypeResolver
	{
		[CanBeNull]
		System.Type GetType(string xmlNamespace, string tagName);
		void MapClrNamespace(string xmlNamespace, string clrNamespace, System.Reflection.Assembly assembly);
		void MapType(string xamlNamespace, string xamlTagName, System.Type t);
	}
}
