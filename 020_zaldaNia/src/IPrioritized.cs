/*
 * Declares a readable and writable integer Priority for implementing items.
 */
using System;namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental{
    public interface IPrioritized
    {
        int Priority
        {
            get;
            set;
        }

    }
}
