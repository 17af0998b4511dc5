/*
 * Resolves XML tag names to CLR types, optionally with generic type arguments, and turns types
 * back into names.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace zxGs
{
	public interface ITypeNameResolver
	{
		[CanBeNull]
		Type ResolveType([Fxfb] YxaD context, [Fxfb] XName fqTagName, [CanBeNull] IEnumerable<Type> typeArguments = null);

		[Fxfb]
		XName GetName([Fxfb] exai context, [Fxfb] Type type);
	}
}
