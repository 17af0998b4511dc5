/*
 * Checks the spell engine against a tiny Hunspell dictionary written to a new temporary folder.
 * The engine is made from the .dic path and uses the .aff file beside it. It is asked whether
 * words are correct and for suggestions, then learns and forgets a word. It lives until the
 * lifetime is terminated, and then the folder is deleted.
 */
using System.IO;
using JetBrains.Lifetimes;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.ReSpeller.SpellEngine.Tests
{
  [TestFixture]
  public class HunspellEngineTests
  {
    [Test]
    public void ChecksSuggestsAndLearnsWordsOfTheDictionaryBesideItsAffixFile()
    {
      var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "hunspell-" + Path.GetRandomFileName())).FullName;
      // Flag S adds the suffix "s" to a word that carries it, and TRY lists the letters tried when
      // suggesting.
      File.WriteAllText(Path.Combine(folder, "en_Test.aff"), "SET UTF-8\nTRY esiarntolcdugmphbyfvkwz\nSFX S Y 1\nSFX S 0 s .\n");
      File.WriteAllText(Path.Combine(folder, "en_Test.dic"), "3\ncat/S\nhouse/S\ntree\n");
      var lifetime = new LifetimeDefinition();
      try
      {
        var engine = HunspellEngine.CreateFromFile(FileSystemPath.Parse(Path.Combine(folder, "en_Test.dic")), lifetime.Lifetime);

        Assert.That(engine.IsCorrect("cats"), Is.True);
        // "tree" has no S flag, so "trees" is rejected.
        Assert.That(engine.IsCorrect("trees"), Is.False);
        Assert.That(engine.Suggest("hause"), Does.Contain("house"));

        engine.Add("dotnet");
        Assert.That(engine.IsCorrect("dotnet"), Is.True);
        engine.Remove("dotnet");
        Assert.That(engine.IsCorrect("dotnet"), Is.False);

        Assert.That(HunspellEngine.CreateEmpty(lifetime.Lifetime).IsCorrect("cat"), Is.False);
      }
      finally
      {
        lifetime.Terminate();
        Directory.Delete(folder, true);
      }
    }
  }
}
