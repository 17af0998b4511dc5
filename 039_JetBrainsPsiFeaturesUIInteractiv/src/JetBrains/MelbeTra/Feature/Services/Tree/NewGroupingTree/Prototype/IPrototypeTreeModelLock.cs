using System;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>The lock of the stored model's writers.</summary>
  public interface IPrototypeTreeModelLock
  {
    /// <summary>Takes the lock where it is free now; whether it was taken (then ExitWriting lets it go).</summary>
    bool TryEnterWriting();

    void ExitWriting();

    /// <summary>Holds the lock (waiting for it) until disposed.</summary>
    IDisposable UsingWriting();
  }
}
