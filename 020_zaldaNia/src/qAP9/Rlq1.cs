namespace qAP9
{
	/// <summary>
	/// A text portion whose content is the string representation of a given object.
	/// </summary>
	public class Rlq1 : dq4m
	{
		/// <summary>
		/// Instantiates the label. The label content is set to <c>param.ToString()</c>. </summary>
		/// <param name="labelBox"> the bounding box of the label's contents </param>
		/// <param name="param"> the string representation of this object will be used as label content </param>
		/// <param name="owner"> the model owner of this portion </param>
		public Rlq1([NotNull] nhmK labelBox, [NotNull] object param, [NotNull] gAYd owner, bool b = false) : base(labelBox, param, (CAY2)owner, b)
		{
		}

		/// <summary>
		/// Instantiates the label. The label content is set to <c>param.ToString()</c>.
		/// </summary>
		/// <param name="pos"> the point specifying the location of the portion </param>
		/// <param name="size"> the extent of the contents of this portion </param>
		/// <param name="param"> the string representation of this object will be used as label content </param>
		/// <param name="owner"> the model owner of this portion </param>
		public Rlq1([NotNull] fhpl pos, [NotNull] Bhm5 size, [NotNull] object param, [NotNull] gAYd owner, bool b = false) : base(pos, size, param, (CAY2)owner, b)
		{
		}

	}

}
