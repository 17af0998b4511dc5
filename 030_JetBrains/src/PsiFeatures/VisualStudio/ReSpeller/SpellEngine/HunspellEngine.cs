/*
 * Wraps an NHunspell spell checker behind a dictionary-engine interface that can check words,
 * suggest corrections, and add or remove words. Every call and the final disposal go through one
 * lock, so the native checker is used by one thread at a time and is released when the supplied
 * lifetime ends. Static factories build engines either from dictionary files or from a near-empty
 * in-memory dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.ReSpeller.SpellEngine;
using JetBrains.MelbeTra.Features.ReSpeller.SpellEngine.Dictionaries;
using JetBrains.Util;
using JetBrains.Util.Logging;
using NHunspell;
using Constants = JetBrains.MelbeTra.Features.ReSpeller.SpellEngine.Constants;

namespace JetBrains.PsiFeatures.VisualStudio.ReSpeller.SpellEngine
{
  public class HunspellEngine : IModifiableDictionaryEngine
  {
    /// <summary>
    /// Runs once before first use and points NHunspell at the plugin folder when no native path is
    /// set or the set folder holds no Hunspellx*.dll file.
    /// </summary>
    static HunspellEngine()
    {
      try
      {
        if (string.IsNullOrWhiteSpace(Hunspell.NativeDllPath) ||
            !Directory.EnumerateFiles(Hunspell.NativeDllPath, "Hunspellx*.dll").Any())
        {
          Hunspell.NativeDllPath = Constants.PluginPath.FullPath;
        }
      }
      catch (InvalidOperationException ex)
      {
        // The path assignment can throw InvalidOperationException. It is logged as a warning, and
        // type initialization still completes.
        ILogger logger = JetBrains.Util.Logging.Logger.GetLogger<HunspellEngine>();
        LogEx.Warn(logger, ex, "Exception when trying to set Hunspell native dll path. It may happen when Hunspell was already initialized by another plugin");
      }
    }

    private readonly Hunspell myHunspell;
    private readonly object sync = new object();

    public HunspellEngine(string affixFile, string dictFile, Lifetime lifetime) :
      this(new Hunspell(affixFile, dictFile), lifetime)
    {
    }

    public HunspellEngine(byte[] affixData, byte[] dictData, Lifetime lifetime) :
      this(new Hunspell(affixData, dictData), lifetime)
    {
    }

    private HunspellEngine(Hunspell hunspell, Lifetime lifetime)
    {
      myHunspell = hunspell;
      // Disposal takes the same lock, so it waits for any check or suggestion already in progress.
      lifetime.OnTermination(() =>
      {
        lock (sync)
        {
          myHunspell.Dispose();
        }
      });
    }

    public bool IsCorrect(string word)
    {
      lock (sync)
        return myHunspell.Spell(word);
    }

    public IReadOnlyCollection<string> Suggest(string word)
    {
      lock (sync)
        return myHunspell.Suggest(word);
    }

    public void Add(string word)
    {
      lock (sync)
        myHunspell.Add(word);
    }

    public void Remove(string word)
    {
      lock (sync)
        myHunspell.Remove(word);
    }

    /// <summary>
    /// Derives the affix path from the dictionary path, so en_US.dic gives en_US.aff in the same
    /// folder.
    /// </summary>
    public static HunspellEngine CreateFromFile(FileSystemPath dicFilePath, Lifetime lifetime) =>
      CreateFromFile(dicFilePath.ChangeExtension("aff"), dicFilePath, lifetime);

    public static HunspellEngine CreateFromFile(FileSystemPath affFilePath, FileSystemPath dicFilePath, Lifetime lifetime) =>
      new HunspellEngine(affFilePath.FileAccessPath, dicFilePath.FileAccessPath, lifetime);

    /// <summary>
    /// Affix data that only sets the UTF-8 encoding and dictionary data with just a count line give
    /// an engine with no words, which can then be filled through Add.
    /// </summary>
    public static HunspellEngine CreateEmpty(Lifetime lifetime) =>
      new HunspellEngine(Encoding.UTF8.GetBytes("SET UTF-8"), Encoding.UTF8.GetBytes("1"), lifetime);
  }
}
