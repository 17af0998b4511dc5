namespace jhp8
{
	/// <summary>
	/// Contravariant input and covariant output; the result may be null.
	/// </summary>
	[CanBeNull]
	public delegate pu6c dRJ6<in Nu6k, out pu6c>([Lh03] Nu6k dataItem);
}
