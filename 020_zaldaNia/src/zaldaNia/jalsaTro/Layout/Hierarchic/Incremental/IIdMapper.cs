/*
 * Five methods, each taking an object id and returning the related proxy node, label item, group
 * node, backloop node or distance node id as object.
 */
using System;using zaldaNia.jalsaTro.Algorithms;










namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    public interface IIdMapper{ object GetProxyNodeId(object forNodeId); object GetLabelItemId(object forItemId); object GetGroupNodeId(object forNodeId); object GetBackloopNodeId(object forNodeId); object GetDistanceNodeId (object forNodeId); }
}
