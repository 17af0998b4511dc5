namespace zaldaNia.jalsaTro.UI.Model
{
    using System;
    using System.ComponentModel;
    using zaldaNia.Support.Annotations;

    /// <summary>
    /// The event arguments passed to <see cref="P:zaldaNia.jalsaTro.UI.Model.GraphLayoutExecutor.FinishHandler" /> when the layout calculation failed.
    /// </summary>
    public sealed class LayoutExceptionEventArgs : CancelEventArgs
    {
        public LayoutExceptionEventArgs([NotNull] Exception exception)
            : base(true)
        {
            Exception = exception;
        }

        private Exception exception;

        [NotNull]
        public Exception Exception
        {
            get { return exception; }
            private set { exception = value; }
        }
    }
}
