namespace zaldaNia.jalsaTro.Algorithms {
	using zaldaNia.jalsaTro.Util;
	/// <summary>
	/// Read Current only while Ok is true. Loops advance with Next until Ok turns false.
	/// </summary>
	public interface ICursor {
		bool Ok {get;}
		void Next();
		void Reset();
		void Invalidate();
		void Restart();
		object Current {get;}
		int Size { get; }
	}
}
