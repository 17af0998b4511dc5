// Stand-in for the IDE's model of a language of code (the IDE's UI, not rebuilt): its id, the name of the language.
namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeLanguage
  {
    public BeLanguage(string id)
    {
      Id = id;
    }

    public string Id { get; }
  }
}
