// Stand-in for the product's holder of text ranges in files that follow the files' edits.
using System;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Daemon.Impl.ProjectModelWrapper
{
  public interface IUpdatableTextRangesSource
  {
    /// <summary>Moves the ranges held in the file by the function of an edit.</summary>
    void UpdatableRangesInFile(SourceFilePtr file, Func<TextRange, TextRange> updateFunc);
  }
}
