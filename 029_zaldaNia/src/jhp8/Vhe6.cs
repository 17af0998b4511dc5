/*
 * Cloneable style whose Renderer is an Xhsl, which in turn takes this style back as a parameter.
 */
using System;
namespace jhp8
{
	public interface Vhe6 : ICloneable
	{
		[Lh03]
		Xhsl Renderer
		{
			get;
		}
	}
}
