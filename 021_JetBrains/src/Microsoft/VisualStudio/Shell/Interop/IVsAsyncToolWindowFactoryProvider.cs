using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.Shell.Interop
{
  /// <summary>
  /// Implemented by objects that can provide an IVsAsyncToolWindowFactory.
  /// </summary>
  [ComImport]
  [Guid("BA087B5E-4614-4928-BCEC-85BF35EB031B")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IVsAsyncToolWindowFactoryProvider
  {
    /// <summary>
    /// Determine if an IVSAsyncToolWindowFactory can be created with this id.
    /// </summary>
    /// <param name="guidPersistenceSlot">Guid for the persistence slot.</param>
    /// <returns>IVsAsyncToolWindowFactory to create a pane with the specified id, or null.</returns>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IVsAsyncToolWindowFactory GetAsyncToolWindowFactory([In] Guid guidPersistenceSlot);
  }
}
