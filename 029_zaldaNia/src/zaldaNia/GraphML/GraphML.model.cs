using System;
using System.Reflection;
using zaldaNia.Internal;

#pragma warning disable 1591, 1573

namespace zaldaNia.GraphML {

	/// <summary>
	/// Specifies additional information how class members are serialized as GraphML.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Field)]
	[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	public class GraphMLAttribute : Attribute {
		/// <summary>
		/// Properties default to null, true, and the enum zero values, so an attribute with no
		/// named arguments changes only what is set explicitly.
		/// </summary>
		public GraphMLAttribute() {
		}

		/// <summary>
		/// Specifies the name this member gets when being serialized.
		/// </summary>
		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[CanBeNull]
		public string Name { get; set; }

		/// <summary>
		/// Specifies the XmlNamespace the member should be written with.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[CanBeNull]
		public string XmlNamespace { get; set; }

		/// <summary>
		/// Specifies if the enclosing tag should be written (default true).
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public bool WriteEnclosingTag { get; set; } = true;

		/// <summary>
		/// Gets or sets the <see cref="XamlAttributeWritePolicy"/>.
		/// </summary>
		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public XamlAttributeWritePolicy WriteAsAttribute { get; set; }

		/// <summary>
		/// Gets or sets the <see cref="GraphMLSharingPolicy"/>.
		/// </summary>
		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public GraphMLSharingPolicy Shareable { get; set; }
	}

}
