using System.Runtime.CompilerServices;

namespace qAP9
{
	internal interface uV1w
	{
		object qjo3();
		void hjoO();
		bool fh();
	}
}
