/*
 * Declares the COM interface through which an asynchronously loaded package is initialized.
 * Initialize receives an async service provider, a service-proffering interface and a progress
 * callback, and returns an IVsTask.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.Shell.Interop
{
  [ComImport]
  [Guid("3EC4D7F6-4036-4406-A393-2FFF7B2E78A1")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IAsyncLoadablePackageInitialize
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IVsTask Initialize(
      [MarshalAs(UnmanagedType.Interface), In] IAsyncServiceProvider pServiceProvider,
      [MarshalAs(UnmanagedType.Interface), In] IProfferAsyncService pProfferService,
      [MarshalAs(UnmanagedType.Interface), In] IAsyncProgressCallback pProgressCallback);
  }
}
