namespace sPgj
{
	/// <summary>
	/// One void method taking an iwlJ, a yw9l and a UP18.
	/// </summary>
	internal interface QP1Q
	{
		void vSCf(iwlJ param0, yw9l param1, UP18 param2);
	}
}
