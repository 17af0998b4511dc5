namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	/// <summary>
	/// Declares creation and get or set of a memento object, plus Run and IsPhaseEnabled taking a
	/// LayeringPhase.
	/// </summary>
	public interface IHierarchicMarker {
		object CreateMemento();
		object Memento { get; set; }
		void Run(LayeringPhase phase, bool useMemento);
		bool IsPhaseEnabled(LayeringPhase phase);
	}
}
