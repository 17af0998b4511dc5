// Stand-in for the product's register of the holders of text ranges that follow edits: each is kept while its lifetime
// lasts, and an edit of a file (which the engine reports) moves the ranges of every holder in that file.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Daemon.Impl.ProjectModelWrapper
{
  [SolutionComponent]
  public class UpdatableTextRangesSources
  {
    private readonly List<IUpdatableTextRangesSource> mySources = new List<IUpdatableTextRangesSource>();

    public static UpdatableTextRangesSources GetInstance(ISolution solution) => solution.GetComponent<UpdatableTextRangesSources>();

    public void RegisterUpdatableTextRangesSource(Lifetime lifetime, IUpdatableTextRangesSource source)
    {
      lock (mySources)
        mySources.Add(source);
      lifetime.OnTermination(() =>
      {
        lock (mySources)
          mySources.Remove(source);
      });
    }

    /// <summary>What the engine does when a file is edited: the holders move their ranges in it.</summary>
    public void OnFileEdited(SourceFilePtr file, Func<TextRange, TextRange> updateFunc)
    {
      IUpdatableTextRangesSource[] sources;
      lock (mySources)
        sources = mySources.ToArray();
      foreach (var source in sources)
        source.UpdatableRangesInFile(file, updateFunc);
    }
  }
}
