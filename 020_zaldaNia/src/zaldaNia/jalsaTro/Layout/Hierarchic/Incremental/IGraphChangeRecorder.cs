namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	/// <summary>
	/// Interface for transactional updates of the layout graph elements.
	/// </summary>
	public interface IGraphChangeRecorder {
		/// <summary>
		/// Gets the memento. That is a value necessary to undo the changes.
		/// </summary>
		/// <value>The memento.</value>
		object Memento { get; }

		/// <summary>
		/// This interface does not extend IDisposable, so a using statement on it does not compile.
		/// </summary>
		void Dispose();

		/// <summary>
		/// InsertBefore and InsertAfter both take the reference id first.
		/// </summary>
		void InsertBefore(object referenceId, object beforeId);

		void InsertAfter(object referenceId, object afterId);

		void RecordNodeCreation(object nodeId);

		void RecordNodeRemoval(object nodeId);
	}
}
