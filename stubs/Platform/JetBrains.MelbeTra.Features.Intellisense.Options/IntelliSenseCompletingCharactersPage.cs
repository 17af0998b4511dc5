// Stand-in for the language engine's options page of the characters that complete code completion (an engine, not
// rebuilt): the setting of one language that the page lists.
namespace JetBrains.MelbeTra.Features.Intellisense.Options
{
  public class IntelliSenseCompletingCharactersPage
  {
    public class SpecificIntellisenseSetting
    {
    }
  }
}
