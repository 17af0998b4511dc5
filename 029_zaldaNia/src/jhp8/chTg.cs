/*
 * Two-way mapping between XML names and CLR types.
 */
using System.Collections.Generic;
using System.Xml.Linq;
namespace jhp8
{
	public interface chTg
	{
		/// <summary>
		/// typeArguments defaults to null, and the result is null when no type is found; the
		/// context is UhTa here but NhT5 in GetName.
		/// </summary>
		[CanBeNull]
		System.Type Uj83([Lh03] UhTa context, [Lh03] XName fqTagName, [CanBeNull] IEnumerable<System.Type> typeArguments = null);

		[Lh03]
		XName GetName([Lh03] NhT5 context, [Lh03] System.Type type);
	}
}
