/*
 * Internal contract of two parameterless void calls and one taking an XV3n.
 */
using System.Runtime.CompilerServices;

namespace qAP9
{
	internal interface xVYl
	{
		void Mj5v();
		void qj5B();
		void eo(XV3n p0);
	}
}
