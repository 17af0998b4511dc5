/*
 * Disposable group of edits that can be either ended or cancelled.
 */
namespace zaldaNia.Support
{
    using System;

    public interface ICompoundEdit : IDisposable
    {
        void Cancel();

        void End();
    }
}
