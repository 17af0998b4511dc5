/*
 * Converts Type objects to and from prefixed markup names. Writing asks the ITypeMapper for the
 * XML name, makes sure the session records a prefix for that name's namespace, strips the arity
 * suffix, and appends generic arguments recursively in parentheses. Reading hands the text to
 * MappingUtil.GetType, which parses exactly this form.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;
using System.Xml.Linq;
using zaldaNia.GraphML;

namespace zaldaNia.GraphML
{
	internal sealed class TypeSerializer : ValueSerializer
	{
		/// <summary>
		/// Writing needs both an IWriteContext and an ITypeMapper service; reading needs only an
		/// IParseContext.
		/// </summary>
		public override bool CanConvertToString(object value, IValueSerializerContext context)
		{
			return value is Type && context.GetService(typeof(IWriteContext)) != null && context.GetService(typeof(ITypeMapper)) != null;
		}

		public override string ConvertToString(object value, IValueSerializerContext context)
		{
			Type type = (Type)value;
			IWriteContext mapping = (IWriteContext)context.GetService(typeof(IWriteContext));
			return ConvertTypeNameUsed(type, mapping);
		}

		internal  static string ConvertTypeNameUsed([NotNull] Type type, [NotNull] IWriteContext mapping)
		{
			XName name = ContextLookup.Lookup<ITypeMapper>(mapping).GetName(mapping, type);
			string ns = name.NamespaceName;

			if (String.IsNullOrEmpty(ns))
			{
				throw new ArgumentException("Unable to create xml namespace declaration for type " + type);
			}

			INamespaceMapping report = ContextLookup.SafeLookup<INamespaceMapping>(mapping);
			// A prefix already derived from the namespace mapping is preferred; otherwise the
			// session suggests one. It is recorded either way so that the namespace declaration
			// gets written.
			string prefix = report != null ? report.GetDerivedPrefix(ns) : null;
			ProcessingInstructionsCollection col = mapping.MarkupData.Session;
			if (String.IsNullOrEmpty(prefix))
			{
				prefix = col.SuggestNamespacePrefix(ns);
			}
			col.RecordNamespacePrefix(ns, prefix);

			string typeString = name.LocalName;
			if (type.IsGenericType)
			{
				// Removes the arity suffix, so "List`1" becomes "List".
				int pos2 = typeString.IndexOf('`');
				// need to remove generic parameter
				if (pos2 > 0)
				{
					typeString = typeString.Substring(0, pos2);
				}
			}
			// For example, Dictionary<string, double> becomes "p:Dictionary(s:String,s:Double)",
			// with prefixes taken from the mapping for each namespace.
			Type[] withtypeparams = type.GetGenericArguments();
			if (withtypeparams.Length > 0)
			{
				typeString += "(";
				for (int i = 0; i < withtypeparams.Length; i++)
				{
					Type st = withtypeparams[i];
					typeString += ConvertTypeNameUsed(st, mapping);
					if (i < withtypeparams.Length - 1)
					{
						typeString += ",";
					}
				}
				typeString += ")";
			}
			// An empty prefix yields the bare type name.
			return IsNotEmpty(prefix) ? prefix + ":" + typeString : typeString;
		}

		private static bool IsNotEmpty([CanBeNull] string ns)
		{
			return !string.IsNullOrEmpty(ns);

		}

		public override bool CanConvertFromString([CanBeNull] string value, [CanBeNull] IValueSerializerContext context)
		{
			return context != null && context.GetService(typeof(IParseContext)) != null;
		}

		public override object ConvertFromString(string value, IValueSerializerContext context)
		{
			IParseContext mapping = context.GetService(typeof(IParseContext)) as IParseContext;
			return MappingUtil.GetType(mapping, value);
		}

	}
}
