using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.Shell.Interop
{
  /// <summary>
  /// Declared locally with the native GUID and IUnknown layout.
  /// </summary>
  [ComImport]
  [Guid("C3A2D62E-64BE-4008-924F-7E303E2B0001")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IAsyncProgressCallback
  {
    /// <summary>
    /// This method updates some information about the progress of a long-running Async
    /// operation.  It's here specifically so the waitdlg can show progress.
    /// </summary>
    /// <param name="guidService">Service that the callback is associated with.</param>
    /// <param name="szWaitMessage">optional</param>
    /// <param name="szProgressText">optional</param>
    /// <param name="iCurrentStep">optional</param>
    /// <param name="iTotalSteps">optional</param>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void ReportProgress(
      [ComAliasName("OLE.REFGUID"), In] ref Guid guidService,
      [MarshalAs(UnmanagedType.LPWStr), ComAliasName("OLE.LPCWSTR"), In] string szWaitMessage,
      [MarshalAs(UnmanagedType.LPWStr), ComAliasName("OLE.LPCWSTR"), In] string szProgressText,
      [ComAliasName("OLE.LONG"), In] int iCurrentStep,
      [ComAliasName("OLE.LONG"), In] int iTotalSteps);
  }
}
