using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.Shell.Interop
{
  /// <summary>
  /// Published AsyncService interface.
  /// </summary>
  [ComImport]
  [Guid("5FDD1FE6-898B-4D51-B2BC-4C936760C572")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IProfferAsyncService
  {
    /// <summary>
    /// Register the provided service.  Both the Async service factories
    /// and the AsyncServiceProvider itself can be called to create the service, but
    /// only one is stored here;  the factory takes precedence.  The client
    /// can decide which is more convenient for them.
    /// </summary>
    /// <param name="rguidService">Service id</param>
    /// <param name="psp">Pointer to AsyncServiceProvider creating this service</param>
    /// <returns>Cookie to remove service.</returns>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: ComAliasName("OLE.DWORD")]
    uint ProfferAsyncService([ComAliasName("OLE.REFGUID"), In] ref Guid rguidService, [MarshalAs(UnmanagedType.Interface), In] IAsyncServiceProvider psp);

    /// <summary>Revoke a Proffered service</summary>
    /// <param name="dwCookie">Service cookie</param>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void RevokeAsyncService([ComAliasName("OLE.DWORD"), In] uint dwCookie);

    /// <summary>Get an instance of the optional interface to report wait dialog progress in.</summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IAsyncProgressCallback GetServiceProgressCallback();
  }
}
