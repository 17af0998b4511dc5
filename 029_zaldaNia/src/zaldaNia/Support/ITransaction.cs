/*
 * Declares a disposable unit of work that is either ended or canceled.
 */
using System;
using zaldaNia.Support;

namespace zaldaNia.Support
{
  public interface ITransaction : IDisposable
  {
      void Cancel();
      void End();
  }
}
