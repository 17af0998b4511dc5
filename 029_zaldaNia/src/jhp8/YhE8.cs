/*
 * Cloneable style whose only member is a Renderer of type KhyF.
 */
using System;
namespace jhp8
{
	public interface YhE8 : ICloneable
	{
		[Lh03]
		KhyF Renderer
		{
			get;
		}
	}
}
