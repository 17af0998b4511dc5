/*
 * Shell component that passes its lifetime and file system tracker to the base and always supplies
 * true as the third base argument.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Application.Infra;
using JetBrains.Lifetimes;

namespace JetBrains.TestFramework.Components
{
    [ShellComponent]
    public class TestAssemblyExistsService : AssemblyExistsService
    {
      public TestAssemblyExistsService([NotNull] Lifetime lifetime, [NotNull] IFileSystemTracker fileSystemTracker)
        : base(lifetime, fileSystemTracker, true)
      {
      }
    }
}
