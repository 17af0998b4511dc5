/*
 * A cloneable contract that exposes a qhsp through its read-only Renderer property.
 */
using System;

namespace jhp8
{
	public interface xhEo : ICloneable
	{
		[Lh03]
		qhsp Renderer { get; }
	}
}
