namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Keys of the edge data providers that hold each edge's <see cref="PortConstraint"/> at its source and at its
	/// target. Written from their callers.
	/// </summary>
	public static class PortConstraintKeys
	{
		public static readonly object SourcePortConstraintDpKey = "PortConstraintKeys.SourcePortConstraintDpKey";

		public static readonly object TargetPortConstraintDpKey = "PortConstraintKeys.TargetPortConstraintDpKey";

		/// <summary>Keys of the edge data providers that hold the id of the group an edge's source (target) end belongs to.</summary>
		public static readonly object SourceGroupIdDpKey = "PortConstraintKeys.SourceGroupIdDpKey";

		public static readonly object TargetGroupIdDpKey = "PortConstraintKeys.TargetGroupIdDpKey";
	}
}
