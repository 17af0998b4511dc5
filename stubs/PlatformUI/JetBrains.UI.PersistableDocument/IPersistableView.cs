// Stand-in for the IDE's view of a document shown in a window frame of the IDE's documents.
namespace JetBrains.UI.PersistableDocument
{
  public interface IPersistableView
  {
    PersistableDocument Document { get; }

    PersistableViewFrame WindowFrame { get; }

    void Open();
  }
}
