namespace JetBrains.Diagramming.DefaultImpl
{
	/// <summary>
	/// A reversible graph edit; Undo must restore exactly what Do changed, since the helper may
	/// alternate them repeatedly.
	/// </summary>
	public interface IGraphAction
	{
		void Do();
		void Undo();
	}
}
