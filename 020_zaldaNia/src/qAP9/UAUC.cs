/*
 * Checks and creates the numbered strategies 0 to 6.
 */
namespace qAP9
{
	internal class UAUC
	{
		internal static bool a(rAp6 node, int type)
		{
			// Type 2 is accepted only when tAUH.a(node) equals node.XApW(); any other type is
			// valid within 0..6.
			if (type == 2)
			{
				return tAUH.a(node) == node.XApW();
			}
			if (type < 0)
			{
				return false;
			}
			return type <= 6;
		}

		internal static zA9V a(int type)
		{
			switch (type)
			{
			// Numbers outside 0..6 throw.
			default:
				throw new System.ArgumentException();
			case 6:
				return new zA9N();
			case 0:
				return new VAUW();
			case 1:
				return new uA0n();
			case 5:
				return new eA9b();
			case 2:
				return new qA0L();
			case 3:
				return new QATQ();
			case 4:
				return new lA9v();
			}
		}

		private UAUC()
		{
		}
	}
}
