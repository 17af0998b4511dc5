/*
 * Cloneable style whose only member is a Renderer of type ihwp.
 */
using System;
namespace jhp8
{
	public interface VhLs : ICloneable
	{
		[Lh03]
		ihwp Renderer
		{
			get;
		}
	}
}
