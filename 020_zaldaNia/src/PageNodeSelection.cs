/*
 * Ignore is explicitly 0, so it is also the default value; the other members are 1 and 2.
 */
using System;namespace zaldaNia.jalsaTro.Layout.Multipage {
    public enum PageNodeSelection:sbyte{Ignore=0,OriginalNodesOnly,AllNodes}
}
