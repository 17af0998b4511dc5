using zaldaNia.Graph;
namespace jhp8
{
	/// <summary>
	/// Creates graph items while reading a diagram file.
	/// </summary>
	public interface WRZk
	{
		[Lh03]
		INode tjbA([Lh03] UhTa context);

		/// <summary>
		/// Ports are marked CanBeNull, unlike the nodes, so each may be passed as null.
		/// </summary>
		[Lh03]
		Thdi fjbV([Lh03] UhTa context, [Lh03] INode sourceNode, [CanBeNull] ohEX sourcePort, [Lh03] INode targetNode, [CanBeNull] ohEX targetPort);

		[Lh03]
		ohEX gYbm([Lh03] UhTa context, [Lh03] WhNV owner);
	}
}
