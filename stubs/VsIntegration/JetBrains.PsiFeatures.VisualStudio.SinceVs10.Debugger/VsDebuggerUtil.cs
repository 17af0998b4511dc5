// Stand-in for the IDE integration's helpers over Visual Studio's debugger interfaces: the module of a program loaded
// from an assembly, and the C# source file of a breakpoint that failed to bind.
using System;
using System.Runtime.InteropServices;
using JetBrains.Util;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger
{
  public static class VsDebuggerUtil
  {
    private static readonly Guid ourCSharpLanguage = new Guid("694DD9B6-B865-4C5B-AD85-86356E9C88DC");

    /// <summary>The program's module whose file is the assembly; null when there is none or no program.</summary>
    public static IDebugModule3 FindModule(FileSystemPath assemblyPath, IDebugProgram2 program)
    {
      if (program == null || program.EnumModules(out var modules) < 0 || modules == null)
        return null;
      var module = new IDebugModule2[1];
      var info = new MODULE_INFO[1];
      uint fetched = 0;
      while (modules.Next(1, module, ref fetched) == 0 && fetched == 1)
      {
        if (module[0].GetInfo(enum_MODULE_INFO_FIELDS.MIF_URL, info) >= 0 && info[0].m_bstrUrl != null &&
            string.Equals(FileSystemPath.TryParse(info[0].m_bstrUrl).FullPath, assemblyPath.FullPath, StringComparison.OrdinalIgnoreCase))
          return module[0] as IDebugModule3;
      }
      return null;
    }

    /// <summary>The source file of the breakpoint that failed to bind, when it was asked for at a line of a C# file;
    /// else null.</summary>
    public static FileSystemPath GetBreakpointCSharpDocumentLocation(this IDebugBreakpointErrorEvent2 errorEvent)
    {
      if (errorEvent.GetErrorBreakpoint(out var errorBreakpoint) < 0 || errorBreakpoint == null ||
          errorBreakpoint.GetPendingBreakpoint(out var pending) < 0 || pending == null ||
          pending.GetBreakpointRequest(out var request) < 0 || request == null)
        return null;
      var info = new BP_REQUEST_INFO[1];
      if (request.GetRequestInfo(enum_BPREQI_FIELDS.BPREQI_BPLOCATION | enum_BPREQI_FIELDS.BPREQI_LANGUAGE, info) < 0)
        return null;
      var location = info[0].bpLocation;
      if (location.bpLocationType != (uint) enum_BP_LOCATION_TYPE.BPLT_CODE_FILE_LINE || info[0].guidLanguage != ourCSharpLanguage ||
          location.unionmember2 == IntPtr.Zero)
        return null;
      var position = Marshal.GetObjectForIUnknown(location.unionmember2) as IDebugDocumentPosition2;
      if (position == null || position.GetFileName(out var fileName) < 0 || string.IsNullOrEmpty(fileName))
        return null;
      var path = FileSystemPath.TryParse(fileName);
      return path == FileSystemPath.Empty ? null : path;
    }
  }
}
