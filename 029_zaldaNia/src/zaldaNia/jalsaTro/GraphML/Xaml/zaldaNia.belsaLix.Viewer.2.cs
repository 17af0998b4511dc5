using System;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
	/// <summary>
	/// Represents a mapping from XAML namespaces to CLR namespaces.
	/// </summary>
	/// <remarks>
	/// <para>
	/// CLR namepaces are namespaces in which actual types are located, according to the CLR type system.
	/// </para>
	/// <para>
	/// XAML namespaces are used to group named XAML elements (or .NET types) that are semantically equal. 
	/// </para>
	/// </remarks>
	public  interface IXamlTypeMapper
	{
		/// <summary>
		/// Gets the type that is represented by the specified XAML element.
		/// </summary>
		/// <param name="xmlNamespace">The namespace all valid tag names are used in.</param>
		/// <param name="tagName">The tag name of the XAML element.</param>
		/// <returns>The type the XAML element was mapped to.</returns>
		[CanBeNull]
		Type GetType(string xmlNamespace, string tagName);

		/// <summary>
		/// Adds a mapping from a whole XAML namespace to a CLR namespace.
		/// </summary>
		/// <param name="xmlNamespace">The complete XAML namespace from the xml source (and not e.g. a prefix).</param>
		/// <param name="clrNamespace">The name of the CLR namespace the XAML namespace is mapped to.</param>
		/// <param name="assembly">The assembly from which the types to be mapped to are loaded.</param>
		void MapNamespace(string xmlNamespace,
			string clrNamespace, Assembly assembly);

		/// <summary>
		/// Adds a mapping from a specific XAML tag to a CLR type.
		/// </summary>
		/// <param name="xamlNamespace">The namespace the tag is used in.</param>
		/// <param name="xamlTagName">The name of the xaml tag.</param>
		/// <param name="t">The type that will be used for the element.</param>
		void MapNamespace(string xamlNamespace, string xamlTagName, Type t);
	}

	/// <summary>
	/// Manages a collection of prefix &lt;-&gt; xml-namespace mappings.
	/// </summary>
	public interface IPrefixNamespaceMap
	{
		/// <summary>
		/// Gets the namespace to the given prefix.
		/// </summary>
		/// <param name="prefix">The namespace prefix.</param>
		/// <returns>The namespace this prefix is bound to.</returns>
		string GetNamespaceOfPrefix(string prefix);

		/// <summary>
		/// Gets the prefix that was specified to reference the given namespace.
		/// </summary>
		/// <param name="ns">The namespace to get the prefix for.</param>
		/// <returns>The prefix of the namespace.</returns>
		string GetPrefixOfNamespace(string ns);
	}

	/// <summary>
	/// Represents a mapping from types to corresponding XAML element names.
	/// </summary>
	/// <remarks>
	/// <p>
	/// A XAML element is given by a namespace URI and a tag name (element name in the namespace) - much the same form as 
	/// fully qualified type names in .NET: namespaceuri:tagname.
	/// </p>
	/// For example:
	/// <blockquote>
	/// http://schemas.microsoft.com/winfx/2006/xaml/presentation:ToolTip
	/// </blockquote>
	/// refers to the tag 'ToolTip' in the namespace http://schemas.microsoft.com/winfx/2006/xaml/presentation.
	/// </remarks>
	public  interface IXmlNamespaceMapper
	{
		/// <summary>
		/// Gets the XAML element name of a type.
		/// </summary>
		/// <param name="context">The context during writing the graphml.</param>
		/// <param name="t">A CLR Type.</param>
		/// <returns>Returns the XAML representation of <paramref name="t"/>.</returns>
		[NotNull]
		string GetXmlTypeName([NotNull] GraphML.Writer.IWriteContext context, [NotNull] Type t);

		/// <summary>
		/// Gets the xml namespace for the given namespace.
		/// </summary>
		/// <param name="context">The context during writing the graphml.</param>
		/// <param name="nsUri">A namespace.</param>
		/// <returns>Returns the namespace to which <paramref name="nsUri"/> is mapped.</returns>
		[CanBeNull]
		string GetXmlNamespace([NotNull] GraphML.Writer.IWriteContext context, [NotNull] string nsUri);

		/// <summary>
		/// Adds a mapping from a type to a XAML element.
		/// </summary>
		/// <param name="ns">The namespace the type is mapped to.</param>
		/// <param name="type">A CLR Type to be registered.</param>
		void MapNamespace(string ns, Type type);

		/// <summary>
		/// Adds a mapping from an xml namespace to a CLR namespace.
		/// </summary>
		/// <param name="xmlNs">An xml namespace.</param>
		/// <param name="clrNS">A CLR namespace.</param>
		/// <param name="assembly">An assembly.</param>
		void MapNamespace(string xmlNs, string clrNS, Assembly assembly);

		/// <summary>
		/// Adds a mapping from an xml namespace to a CLR namespace.
		/// </summary>
		/// <param name="xmlNs">An xml namespace.</param>
		/// <param name="prefix">A prefix to be used for the XAML element.</param>
		/// <param name="clrNS">A CLR namespace.</param>
		/// <param name="assembly">An assembly.</param>
		void MapNamespace(
			string xmlNs, string prefix, string clrNS, Assembly assembly);
	}
}

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
	/// <summary>
	/// Parses the value of a XAML attribute that uses markup extensions.
	/// </summary>
	public  interface IMarkupExtensionParser
	{
		/// <summary>
		/// Parses the given attribute value and creates a <see cref="MarkupExtension"/>.
		/// </summary>
		/// <param name="extensionString">The extension value.</param>
		/// <param name="context">
		/// The context of the currently parsed GraphML document.
		/// </param>
		/// <returns>The <see cref="MarkupExtension"/> to be used for the current value.</returns>
		[NotNull]
		MarkupExtension ParseExtension([NotNull] string extensionString, [NotNull] Parser.IParseContext context);

		/// <summary>
		/// Checks whether the implementation is able to parse the given value.
		/// </summary>
		/// <param name="extensionString">The extension value.</param>
		/// <param name="context">
		/// The context of the currently parsed GraphML document.
		/// </param>
		/// <returns>Whether the extension value is handled by this implementation.</returns>
		bool CanParseExtension([NotNull] string extensionString, [NotNull] Parser.IParseContext context);
	}
}

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
	/// <summary>
	/// Serializes <seealso cref="MarkupExtension"/>.
	/// </summary>
	public  interface IMarkupExtensionSerializer
	{
		/// <summary>
		/// Serializes the given markup extension.
		/// </summary>
		/// <param name="context">The context during writing the graphml.</param>
		/// <param name="extension">The extension to be serialized.</param>
		/// <returns>Returns the serialized representation of the given <seealso cref="MarkupExtension"/>.</returns>
		[NotNull]
		string ConvertToString([NotNull] GraphML.Writer.IWriteContext context, [NotNull] MarkupExtension extension);

		/// <summary>
		/// Checks whether the implementation is able to serialize the given value.
		/// </summary>
		/// <param name="context">The context during writing the graphml.</param>
		/// <param name="extension">A markup extension.</param>
		/// <returns>Whether the extension value is handled by this implementation.</returns>
		bool CanSerialize([NotNull] GraphML.Writer.IWriteContext context, [NotNull] MarkupExtension extension);
	}
}
