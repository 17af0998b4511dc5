// Stand-in for the IDE integration's wrapper of Visual Studio's file change service (Visual Studio 2017): files whose
// changes Visual Studio is to ignore or not (folders it can't ignore), and the changes of a file told to an action until the cookie
// is given back; the service is taken from Visual Studio's service provider when first used.
using System;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Application.Components;
using JetBrains.Util;
using JetBrains.VsIntegration.Shell;
using JetBrains.VsIntegration.Util;
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.Platform.VisualStudio.SinceVs15.Shell
{
  public class VsFileChangeWrapper15
  {
    public VsFileChangeWrapper15(ILazy<RawVsServiceProvider> vsServiceProviderRaw, ILogger logger)
    {
      LazyVsFileChangeEx = new Lazy<object>(() => vsServiceProviderRaw.Value.Value.GetService(typeof(SVsFileChangeEx)));
    }

    /// <summary>Visual Studio's file change service.</summary>
    protected Lazy<object> LazyVsFileChangeEx { get; }

    private IVsFileChangeEx VsFileChange => (IVsFileChangeEx) LazyVsFileChangeEx.Value;

    public virtual Task IgnoreFileAsync(FileSystemPath filePath, bool ignore, CancellationToken cancellation = default)
    {
      VsFileChange.IgnoreFile(0, filePath.FullPath, ignore ? 1 : 0);
      return Task.CompletedTask;
    }

    /// <summary>Visual Studio's service of this version ignores no folders: nothing is asked of it.</summary>
    public virtual Task IgnoreDirAsync(FileSystemPath dirPath, bool ignore, CancellationToken cancellation = default) => Task.CompletedTask;

    /// <summary>The changes of the kinds are told to the action until the cookie is given back.</summary>
    public virtual Task<uint> AdviseFileChangeAsync(FileSystemPath filePath, VsFileChangeFlags flags, Action onFileChanged, CancellationToken cancellation = default)
    {
      VsFileChange.AdviseFileChange(filePath.FullPath, (uint) flags, new FileChangeEvents(onFileChanged), out var cookie);
      return Task.FromResult(cookie);
    }

    public virtual Task UnadviseFileChangeAsync(uint cookie, CancellationToken cancellation = default)
    {
      VsFileChange.UnadviseFileChange(cookie);
      return Task.CompletedTask;
    }

    private sealed class FileChangeEvents : IVsFileChangeEvents
    {
      private readonly Action myOnFileChanged;

      public FileChangeEvents(Action onFileChanged) => myOnFileChanged = onFileChanged;

      public int FilesChanged(uint cChanges, string[] rgpszFile, uint[] rggrfChange)
      {
        JetBrains.Util.Logging.Logger.Catch(myOnFileChanged);
        return 0;
      }

      public int DirectoryChanged(string pszDirectory) => 0;
    }
  }
}
