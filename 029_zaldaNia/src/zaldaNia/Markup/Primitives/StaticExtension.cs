/*
 * A markup extension that yields the value of the static member named by Member. Under a WPF XAML
 * parser it hands off to WPF's own StaticExtension. Under the GraphML parse context it resolves
 * the name with NameSerializer to a Property and reads that property with no instance. Type is set
 * only through the constructor and lets MemberNameSerializer write the member qualified by its
 * type.
 */
using System;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.GraphML;

namespace zaldaNia.Markup.Primitives
{
	[zaldaNia.GraphML.GraphML(Name = "Static"), Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	public class StaticExtension : MarkupExtension
	{
		private string member;
		private readonly Type type;

		/// <summary>
		/// Written through MemberNameSerializer, which prefixes the member with Type, and never
		/// written as a shared reference.
		/// </summary>
		[
		Obfuscation(StripAfterObfuscation = false, Exclude = true),
		zaldaNia.GraphML.GraphML(Shareable = GraphMLSharingPolicy.Never, Name = "Member"),
		ValueSerializerAttribute(typeof(MemberNameSerializer)), CanBeNull
		]
		public string Member
		{
			get
			{
				return member;
			}
			set
			{
				member = value;
			}
		}

		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public Type Type
		{
			get { return type; }
		}

		public StaticExtension()
		{
		}

		public StaticExtension(string memberQualifiedID)
		{
			Member = memberQualifiedID;
		}

		public StaticExtension(Type type, string memberQualifiedID)
		{
			Member = memberQualifiedID;
			this.type = type;
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			if (Member == null)
			{
				throw new MarkupParserException("Unable to parse static extension member " + Member);
			}

			// An IXamlTypeResolver is present only when a XAML parser supplies the services, so
			// that parser resolves the member itself.
			if (serviceProvider.GetService(typeof(IXamlTypeResolver)) != null)
			{
				// Use the WPF implementation to do its job.
				return new System.Windows.Markup.StaticExtension(Member).ProvideValue(serviceProvider);
			}

			IParseContext mapping = serviceProvider.GetService(typeof(IParseContext)) as IParseContext;
			if (mapping != null)
			{
				NameSerializer nameSerializer = new NameSerializer();
				PropertyMappingContext ppc = new PropertyMappingContext(mapping); 
				if (nameSerializer.CanConvertFromString(Member, ppc))
				{
					// The resolved Property is static, so it is read with a null instance.
					return ((Property)nameSerializer.ConvertFromString(Member, ppc)).GetValue(null);
				}
				throw new MarkupParserException("Unable to parse static extension member " + Member);
			}
			// Reached when neither a XAML type resolver nor an IParseContext is available.
			throw new MarkupParserException("Unable to read static extension because context is incomplete");
		}
	}
}
