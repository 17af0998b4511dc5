/*
 * Stores a label and a position for an item whose bounds and owner come from aAYv; the position
 * starts as YlRY.SlRu of a default DqQL and can be replaced, but not with null.
 */
namespace qAP9
{
	/// <summary>
	/// Default implementation of <see cref="PAYe"/>.
	/// </summary>
	/// <seealso cref="PAYe"/>
	internal class DAYT : aAYv, PAYe, CAY2
	{

		private DqSw label;
		private YlRY position;

		public DAYT()
		{
			position = YlRY.SlRu(default(DqQL));
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual DqSw HjeE()
		{
			return label;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(DqSw label)
		{
			this.label = label;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual YlRY kjey()
		{
			return position;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(YlRY position)
		{
			if (position == null)
			{
				// Callers that catch only ArgumentNullException will not catch this exception.
				throw new System.ArgumentException("null");
			}
			this.position = position;
		}
	}
}
