using System.Collections.Generic;

namespace JetBrains.MelbeTra.Features.ReSpeller.SpellEngine.Dictionaries
{
  /// <summary>
  /// A spell checking engine over one dictionary, whose words can be added and removed while it runs.
  /// </summary>
  public interface IModifiableDictionaryEngine
  {
    bool IsCorrect(string word);
    IReadOnlyCollection<string> Suggest(string word);
    void Add(string word);
    void Remove(string word);
  }
}
