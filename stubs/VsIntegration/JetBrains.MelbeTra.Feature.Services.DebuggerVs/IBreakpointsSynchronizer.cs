// Stand-in for the product's mirror of Visual Studio's breakpoints: their descriptions, by file; the full information
// of one; new breakpoints and trace points; turning one on or off and deleting it.
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.DebuggerVs
{
  public interface IBreakpointsSynchronizer
  {
    SimpleSignal BreakpointsChanged { get; }
    IListEvents<IVsBreakpointDescriptor> All { get; }
    bool HasBreakpoints(VirtualFileSystemPath path);
    IReadOnlyCollection<IVsBreakpointDescriptor> GetDescriptors(VirtualFileSystemPath path);

    /// <summary>Null when Visual Studio no longer has the breakpoint; with cacheValues, a copy of its values now.</summary>
    IVsBreakpointInformation GetValidFullBreakpoint(IVsBreakpointDescriptor descriptor, bool cacheValues = false);

    void CreateSimpleBreakpoint(IProjectFile file, DocumentCoords coords);
    void CreateSimpleBreakpoint(FileSystemPath fileSystemPath, DocumentCoords coords);
    void CreateTracePoint(IProjectFile file, DocumentCoords coords, string traceMessage);
    void CreateTracePoint(FileSystemPath fileSystemPath, DocumentCoords coords, string traceMessage);
    void SetEnabled(IVsBreakpointDescriptor pointer, bool isEnabled);
    void Delete(IVsBreakpointDescriptor descriptor);
  }
}
