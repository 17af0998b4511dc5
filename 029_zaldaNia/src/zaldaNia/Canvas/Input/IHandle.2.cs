namespace zaldaNia.Canvas.Input
{
    using System;
    using System.Windows.Input;
    using zaldaNia.Support.Annotations;

    /// <summary>
    /// Type is a HandleTypes flag combination; Cursor must never be null.
    /// </summary>
    public interface IHandle : IDragHandler
    {
        HandleTypes Type { get; }

        /// <summary>
        /// Preferred cursor for the handle.
        /// </summary>
        /// <remarks>Must not be <code>null</code>.</remarks>
        [NotNull]
        Cursor Cursor { get; }
    }
}
