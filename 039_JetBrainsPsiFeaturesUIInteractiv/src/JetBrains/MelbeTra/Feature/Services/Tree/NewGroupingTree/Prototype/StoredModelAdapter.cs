/*
 * Connects a tree of ITreeModelNode objects to a tree grid. Each added node gets a fresh
 * Guid-based NodeId, and the node-to-id, id-to-node and id-to-wrapper maps are kept in step as
 * adds and removals are passed on to the stored model, keyed by those ids. The grid's queries
 * arrive as TreeModelNodeWrapper objects. They are unwrapped to their DataValue and forwarded to
 * the stored model through its IChildrenProvider or IParentProvider interface. Ids the stored
 * model returns are mapped back to wrappers, with wrappers for temporary ids created on demand. A
 * parent must be added before its children, because a child's add looks up the parent's id.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.UI.Controls.TreeGrid.Revised;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.UI.Controls.TreeGrid.Revised;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  public class StoredModelAdapter : IChildrenProvider, IParentProvider
  {
    private readonly ILogger myLogger;
    private readonly IStoredModelChildrenManager myStoredModel;
    [NotNull] private readonly NodeRenderingService myNodeRenderingService;
    private readonly IExpansionManager myExpansionManager;
    /// <summary>
    /// Built with dataComparer, so two node objects the comparer treats as equal share one entry; a
    /// null comparer gives default equality.
    /// </summary>
    private readonly IDictionary<ITreeModelNode, NodeId> myNodeToId;
    private readonly IDictionary<NodeId, ITreeModelNode> myIdToNode;
    private readonly IDictionary<NodeId, TreeModelNodeWrapper> myIdToWrapper;
    /// <summary>
    /// Caches wrappers for TempNodeId children reported by the stored model, so repeated fetches
    /// return the same wrapper object.
    /// </summary>
    private readonly IDictionary<TempNodeId, TreeModelNodeWrapper> myTempIdToWrapper;


    public StoredModelAdapter(
      [NotNull] IStoredModelChildrenManager storedModel,
      [NotNull] NodeRenderingService nodeRenderingService,
      IExpansionManager expansionManager,
      [CanBeNull] IEqualityComparer<object> dataComparer)
    {
      myLogger = Logger.GetLogger(GetType());
      myStoredModel = storedModel;
      myNodeRenderingService = nodeRenderingService;
      myExpansionManager = expansionManager;
      myNodeToId = new Dictionary<ITreeModelNode, NodeId>(dataComparer);
      myIdToNode = new Dictionary<NodeId, ITreeModelNode>();
      myIdToWrapper = new Dictionary<NodeId, TreeModelNodeWrapper>();
      myTempIdToWrapper = new Dictionary<TempNodeId, TreeModelNodeWrapper>();
    }

    public void OnChildAdded([CanBeNull]ITreeModelNode parent, [NotNull] ITreeModelNode child)
    {
      // A new id is made on every add, so adding a child the comparer already knows replaces its
      // entry in myNodeToId with the new id.
      var id = GetId();
      
      myNodeToId[child] = id;
      myIdToNode[id] = child;
      
      myIdToWrapper[id] = new TreeModelNodeWrapper(id, myNodeRenderingService);
      

      var data = child.DataValue;
      NodeId parentId = null;
      // Top-level children pass a null parent and get a null parentId. A parent that was never
      // added fails the assertion, and the stored model is not told, although the child's maps and
      // wrapper were already filled above.
      if (parent != null && !myNodeToId.TryGetValue(parent, out parentId))
      {
        Assertion.Fail("can't find parent id on add");
        return;
      }
      
      if (myLogger.IsTraceEnabled())
      {
        var str = string.Format("OnChildAdded child: {0}, id: {1}, parent: {2}, parentId: {3}",
          child.DataValue, id, parent != null ? parent.DataValue : "null", parentId);
        
        myLogger.Trace(str);
      }
      
      
      myStoredModel.OnChildAdded(data, id, parentId);
    }

    public void OnChildRemoved([CanBeNull]ITreeModelNode parent, ITreeModelNode child)
    {
      if (myLogger.IsTraceEnabled())
      {
        var str = string.Format("OnChildRemoved child: {0}, parent: {1}",
          child.DataValue, parent != null ? parent.DataValue : "null");
        
        myLogger.Trace(str);
      }
      
      NodeId id;
      // An unknown child changes nothing, and the stored model is not told.
      if (!myNodeToId.TryGetValue(child, out id))
      {
        myLogger.Trace("can't find node to remove {0}", child.DataValue);
        return;
      }

      myNodeToId.Remove(child);
      myIdToNode.Remove(id);

      myIdToWrapper.Remove(id);

      // Drops any cached temporary wrapper keyed by a TempNodeId built from this id.
      var tempId = new TempNodeId(id);
      if (myTempIdToWrapper.ContainsKey(tempId))
      {
        myTempIdToWrapper.Remove(tempId);
      }

      var data = child.DataValue;

      NodeId parentId = null;
      // Unlike OnChildAdded, a missing parent id is only traced, and the removal is still
      // forwarded with a null parentId.
      if (parent != null && !myNodeToId.TryGetValue(parent, out parentId))
      {
        myLogger.Trace("can't find node to remove {0}", parent.DataValue);
      }

      myStoredModel.OnChildRemoved(data, id, parentId);
    }

    private static NodeId GetId()
    {
      return new NodeId(System.Guid.NewGuid());
    }

    public int FetchCount(object node)
    {
      // Any node that is not a wrapper, null included, reaches the stored model as null.
      var count = ((IChildrenProvider)myStoredModel).FetchCount(GetUnwrappedValue(node));
      myLogger.Trace("FetchCount. node {0}. res {1}", node ?? "NULL", count);
      return count;
    }

    public IEnumerable<object> FetchChildren(object node, int index, int count)
    {
      myLogger.Trace("FetchChildren Before. node {0}. index {1}. count {2}", node ?? "NULL", index, count);

      var children = ((IChildrenProvider) myStoredModel).FetchChildren(GetUnwrappedValue(node), index, count);

      var res = new List<object>();

      foreach (var ch in children)
      {
        // Every child must be a NodeId; any other object fails the assertion, and the whole batch
        // comes back empty.
        var id = ch as NodeId;
        if (id == null)
        {
          Assertion.Fail("Wrong child {0}", ch);
          return new List<object>();
        }

        TreeModelNodeWrapper wrapper = null;

        // A known id maps straight to its wrapper. Otherwise a TempNodeId gets a wrapper only when
        // its parent is the root or already has a wrapper. Children meeting neither case are left
        // out, so res can hold fewer than count items.
        if (!myIdToWrapper.TryGetValue(id, out wrapper))
        {
          var tempId = id as TempNodeId;
          if (tempId != null)
          {
            var parentId = tempId.ParentId;

            if (parentId == NodeId.Root || myIdToWrapper.ContainsKey(parentId))
            {
              if (!myTempIdToWrapper.TryGetValue(tempId, out wrapper))
              {
                wrapper = new TreeModelNodeWrapper(tempId, myNodeRenderingService);
                myTempIdToWrapper[tempId] = wrapper;
              }
            }
          }
        }

        if (wrapper != null)
        {
          res.Add(wrapper);
        }
      }

      if (myLogger.IsTraceEnabled())
        myLogger.Trace("FetchChildren. node {0}. index {1}. count {2}. res {3}", node ?? "NULL", index, count,
          string.Join(", ", res));

      return res;

    }

    public bool HasChildren(object node)
    {
      var hasChildren = ((IChildrenProvider) myStoredModel).HasChildren(GetUnwrappedValue(node));
      myLogger.Trace("HasChildren. node {0}. res {1}", node ?? "NULL", hasChildren);
      return hasChildren;
    }

    public int IndexOf(object parent, object child)
    {
      var index = ((IChildrenProvider)myStoredModel).IndexOf(GetUnwrappedValue(parent), GetUnwrappedValue(child));

      myLogger.Trace("IndexOf. parent {0}. child {1}. res {2}", parent ?? "NULL", child ?? "NULL", index);

      return index;
    }

    public System.Collections.Specialized.INotifyCollectionChanged GetChangeProvider(object node)
    {
      myLogger.Trace("GetChangeProvider. node {0}", node ?? "NULL");

      return ((IChildrenProvider) myStoredModel).GetChangeProvider(GetUnwrappedValue(node));
    }

    public object GetParent(object node)
    {
      // The result is cast to NodeId below. The root id and ids with no wrapper both yield null,
      // so top-level nodes report no parent.
      var parentId = ((IParentProvider)myStoredModel).GetParent(GetUnwrappedValue(node));
      if (parentId == null)
      {
        myLogger.Trace("GetParent. node {0}. res NULL", node);
        return null;
      }

      var id = (NodeId) parentId;

      if (id == NodeId.Root)
      {
        myLogger.Trace("GetParent. node {0}. res NULL", node);
        return null;
      }

      TreeModelNodeWrapper result;
      if (!myIdToWrapper.TryGetValue(id, out result))
      {
        myLogger.Trace("GetParent. can't find node {0}", id);
        return null;
      }

      myLogger.Trace("GetParent. node {0}. res {1}", node, result);
      return result;
    }

    private static object GetUnwrappedValue(object node)
    {
      var wrapper = node as TreeModelNodeWrapper;
      if (wrapper == null)
      {
        return null;
      }

      return wrapper.DataValue;
    }

    /// <summary>
    /// Empties all four maps and the stored model, so ids and wrappers handed out earlier no longer
    /// resolve.
    /// </summary>
    public void Clear()
    {
      // Temporary wrappers are dropped along with the rest.
      myTempIdToWrapper.Clear();
      myIdToNode.Clear();
      myNodeToId.Clear();
      myIdToWrapper.Clear();
      myStoredModel.Clear();
    }

    /// <summary>
    /// Expansion state is keyed by the wrapper's Id, the same id the stored model was given on add.
    /// </summary>
    public void Expanded(TreeModelNodeWrapper node)
    {
      myExpansionManager.Expand(node.Id);
    }

    public void Collapsed(TreeModelNodeWrapper node)
    {
      myExpansionManager.Collapse(node.Id);
    }
  }
}
