namespace qAP9
{

	/// <summary>
	/// Private utility to allow for type safe storage of graph data.
	/// </summary>
	internal class vqP2
	{
		internal vqP2()
		{
		}

		[NotNull]
		internal static readonly ThhK<object> NqPb = new ThhK<object>(typeof(vqP2), "GraphBasedSequenceConstraintKeys", "Id2NodeDpKey");

		[NotNull]
		internal static readonly ThhK<object> BqPi = new ThhK<object>(typeof(vqP2), "GraphBasedSequenceConstraintKeys", "HeadTailDpKey");
	}
}
