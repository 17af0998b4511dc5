/*
 * Reads XML through System.Xml.Linq: AY5l takes an XObject, RY5h only a context.
 */
using System.Xml.Linq;
namespace jhp8
{
	public interface YRDx
	{
		[System.Runtime.CompilerServices.SpecialName]
		dRaB PY5q();

		void AY5l([Lh03] UhTa context, [Lh03] XObject node);

		void RY5h([Lh03] UhTa context);
	}
}
