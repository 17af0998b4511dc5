// Stand-in for NHunspell's Hunspell: a spell checker over an affix file and a dictionary file, handed on to
// WeCantSpell.Hunspell's word list. The port is managed code: no native library is loaded from NativeDllPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WeCantSpell.Hunspell;

namespace NHunspell
{
  public class Hunspell : IDisposable
  {
    private WordList myWordList;

    public Hunspell(string affFile, string dictFile)
    {
      myWordList = WordList.CreateFromFiles(dictFile, affFile);
    }

    public Hunspell(byte[] affixFileData, byte[] dictionaryFileData)
    {
      using (var dictionary = new MemoryStream(dictionaryFileData))
      using (var affix = new MemoryStream(affixFileData))
        myWordList = WordList.CreateFromStreams(dictionary, affix);
    }

    /// <summary>The folder of the native Hunspell library.</summary>
    public static string NativeDllPath { get; set; }

    public bool Spell(string word) => WordList.Check(word);

    public List<string> Suggest(string word) => WordList.Suggest(word).ToList();

    /// <summary>Adds the word to the dictionary in memory.</summary>
    public bool Add(string word) => WordList.Add(word);

    /// <summary>Removes the word from the dictionary in memory.</summary>
    public bool Remove(string word) => WordList.Remove(word) > 0;

    public void Dispose() => myWordList = null;

    private WordList WordList => myWordList ?? throw new ObjectDisposedException(nameof(Hunspell));
  }
}
