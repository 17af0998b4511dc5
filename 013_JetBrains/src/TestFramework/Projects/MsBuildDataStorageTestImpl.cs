/*
 * Test shell component whose incoming-change hook raises the storage's changed event directly, at
 * the point FireChangedIncoming is called.
 */
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.ExtraData;
using JetBrains.Util;

namespace JetBrains.TestFramework.Projects
{
  [ShellComponent]
  public class MsBuildDataStorageTestImpl : MsBuildDataStorage
  {
    public MsBuildDataStorageTestImpl(Lifetime lifetime, IShellLocks locks, ILogger logger)
      : base(lifetime, locks, logger)
    {
    }

    protected override void FireChangedIncoming()
    {
      FireChangedEvent();
    }
  }
}
