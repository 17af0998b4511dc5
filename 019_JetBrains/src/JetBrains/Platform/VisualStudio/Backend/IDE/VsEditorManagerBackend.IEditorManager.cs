// The editor manager's other piece, written in the part: the editors' interface in the form the platform's stand-in
// has it (a file's path of the disk, a close that is not awaited), handed to the members that the file holds.
using System.Threading.Tasks;
using JetBrains.IDE;
using JetBrains.TextControl;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.IDE
{
  public partial class VsEditorManagerBackend
  {
    Task<ITextControl> IEditorManager.OpenFileAsync(FileSystemPath fileName, OpenFileOptions options) =>
      OpenFileAsync(fileName.FullPath.ParseVirtualPathSafe(InteractionContext.SolutionContext), options);

    void IEditorManager.CloseTextControl(ITextControl textControl, CloseTextControlSaveOptions mode) => CloseTextControlAsync(textControl, mode);
  }
}
