/*
 * Declares the COM interface for querying a service asynchronously by its GUID, which is passed by
 * reference and answered with an IVsTask.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.Shell.Interop
{
  [ComImport]
  [Guid("257B63FA-8388-4FEB-9DB8-3DB22F4405DE")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IAsyncServiceProvider
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IVsTask QueryServiceAsync([ComAliasName("OLE.REFGUID"), In] ref Guid guidService);
  }
}
