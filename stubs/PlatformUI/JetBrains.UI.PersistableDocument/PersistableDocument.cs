// Stand-in for the IDE's document of a view that is kept among the open documents: its moniker (the view's title).
namespace JetBrains.UI.PersistableDocument
{
  public class PersistableDocument
  {
    public PersistableDocument(string moniker)
    {
      Moniker = moniker;
    }

    public string Moniker { get; }
  }
}
