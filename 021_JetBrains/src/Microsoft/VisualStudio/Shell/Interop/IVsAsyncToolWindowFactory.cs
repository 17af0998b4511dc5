using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.Shell.Interop
{
  /// <summary>
  /// Method order follows the native vtable. The GUIDs are passed by value here, not as references.
  /// </summary>
  [ComImport]
  [Guid("E6D4CEFD-0B9E-4971-BC98-ED9FBC797D94")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IVsAsyncToolWindowFactory
  {
    /// <summary>
    /// Call on main thread to marshal parameters back to UI thread.
    /// E.g. if dwToolWindowId == 0, this function should check pszPersistenceSlot and thus can be
    /// overriden to handle special cases.
    /// We will only call this function once per packet, before calling CreateToolWindow.
    /// IMPORTANT: if only MainThread-safe code is required, consider overriding the non-Async version
    /// of this function instead.
    /// </summary>
    /// <param name="guidPersistenceSlot">Guid for the persistence slot.</param>
    /// <param name="dwToolWindowId">Identifier.</param>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IVsTask InitializeToolWindowAsync([In] Guid guidPersistenceSlot, [In] uint dwToolWindowId);

    /// <summary>
    /// Synchronously call this to get back the instance of your tool window.
    /// </summary>
    /// <param name="guidPersistenceSlot">Guid for the persistence slot.</param>
    /// <param name="dwToolWindowId">Identifier.</param>
    /// <param name="context">An object to track the state of the tool across invocations.</param>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void CreateToolWindow(
      [In] Guid guidPersistenceSlot,
      [In] uint dwToolWindowId,
      [In, MarshalAs(UnmanagedType.Struct)] object context);

    /// <summary>
    /// Called to get the caption of the Window.  If the caption doesn't change can simply return a static value.
    /// </summary>
    /// <param name="guidPersistenceSlot">Guid for the persistence slot.</param>
    /// <param name="dwToolWindowId">Identifier.</param>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetToolWindowTitle([In] Guid guidPersistenceSlot, [In] uint dwToolWindowId);
  }
}
