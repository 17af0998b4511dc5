/*
 * Internal contract with an mV0i-taking call, a parameterless call and an int query.
 */
using System.Runtime.CompilerServices;

namespace qAP9
{
	internal interface rVPE
	{
		void eb(mV0i p0);
		void Oj5u();
		int ea();
	}
}
