/*
 * One void method taking an AEf4 and two gE4a values, the same shape as in oEL9.
 */
namespace sPgj
{
	internal interface eE4J
	{
		void jSIn(AEf4 param0, gE4a param1, gE4a param2);
	}
}
