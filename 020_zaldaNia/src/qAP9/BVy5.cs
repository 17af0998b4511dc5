namespace qAP9
{
	/// <summary>
	/// Calculates a random vector with coordinates between -1 and 1.
	/// </summary>
	internal class BVy5 : XVsv
	{
		public virtual iVIq cjJl(XV8d node, fVsQ context, DVIV result)
		{
			result.WjJx(context.ni().a(-1.0, 1.0), context.ni().a(-1.0, 1.0), context.ni().a(-1.0, 1.0));
			return result;
		}

		public BVy5()
		{
		}
	}
}
