namespace zaldaNia.jalsaTro.Algorithms {
	/// <summary>
	/// Interface for a cursor over a sequence of elements.
	/// </summary>
	public interface ICursor {
		/// <summary>
		/// This is false once the cursor has moved past the last element.
		/// </summary>
		bool Ok { get; }

		void Next();

		void Restart();

		void Invalidate();

		/// <summary>
		/// Current is valid only while Ok is true.
		/// </summary>
		void Dispose();

		object Current { get; }

		int Size { get; }
	}
}
