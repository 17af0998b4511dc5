/*
 * Turns a sequence of items into graph nodes. Each item is paired with a key, its parent is looked
 * up by the parent key that source.a(item) returns, and a node is then created. In W31W, a node
 * already found for the key is updated instead. When a parent key yields no node, the work is
 * deferred through a callback passed to context.j(). Both entry points start by calling
 * context.h37t and Q3vr with source.a().
 */
namespace zxGs
{
	using System;
	using zaldaNia.Graph;
	internal static class O3Jh<TItem>
	{
		/// <summary>
		/// Pairs each item with an object key by passing the items and source.b() to J3vK.A3va.
		/// </summary>
		private static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<object, TItem>> GetKeyedItems(j3JF<TItem> source, System.Collections.Generic.IEnumerable<TItem> items)
		{
			return J3vK.A3va<TItem>(items, source.b());
		}
		internal static void Q3Jt<TContext>(j3JF<TItem> source, J37Y<TContext> context, System.Collections.Generic.IEnumerable<TItem> items, System.Action<object, INode, object> onNode, System.Action<object, INode, object> onOther = null)
		{
			// A null onOther is replaced by a delegate that does nothing, so B3Ju always receives
			// a non-null delegate.
			System.Action<object, INode, object> other = onOther;
			if ((other==null)) {
				other = delegate(object key, INode node, object item)
				{
				};
			}
			System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<object, TItem>> keyedItems = GetKeyedItems(source, items);
			// The context is prepared with source.a() before any item is processed, and W31W opens
			// with the same two calls.
			context.h37t<TItem>(source.a());
			source.a().Q3vr<TContext>(context);
			foreach (System.Collections.Generic.KeyValuePair<object, TItem> pair in keyedItems) {
				object key = pair.Key;
				TItem item = pair.Value;
				object parentKey = source.a(item);
				// Without a parent key, parentNode stays null and the node is created with no
				// parent.
				INode parentNode = null;
				if ((parentKey!=null)) {
					parentNode = context.f().Invoke(parentKey);
				}
				B3Ju<TContext>(source, context, item, key, parentKey, parentNode, onNode, other);
			}
		}
		internal static void B3Ju<TContext>(j3JF<TItem> source, J37Y<TContext> context, TItem item, object key, object parentKey, INode parentNode, System.Action<object, INode, object> onNode, System.Action<object, INode, object> onOther)
		{
			// A parent key whose lookup gave no node defers creation: the key, the parent key and
			// a callback go to context.j(), and the callback later creates the node under the node
			// it is handed.
			if ((parentKey!=null) && (parentNode==null)) {
				context.j().Invoke(key, parentKey, new System.Action<INode>(delegate(INode resolvedParent)
				{
					CreateNode<TContext>(context, source, onNode, resolvedParent, item, key);
				}));
				return;
			}
			CreateNode<TContext>(context, source, onNode, parentNode, item, key);
		}
		private static void CreateNode<TContext>(J37Y<TContext> context, j3JF<TItem> source, System.Action<object, INode, object> onNode, INode parentNode, TItem item, object key)
		{
			// Creation is skipped when the delegate from context.h() returns true for the key, and
			// then onNode is not called either.
			if ((!context.h().Invoke(key))) {
				INode node = source.a().ASoV(context.e(), parentNode, item);
				onNode.Invoke(key, node, (object)item);
			}
		}
		internal static void W31W<TContext>(j3JF<TItem> source, J37Y<TContext> context, System.Collections.Generic.IEnumerable<TItem> items, System.Action<object, INode, object> onCreated, System.Action<object, INode, object> onExisting)
		{
			context.h37t<TItem>(source.a());
			source.a().Q3vr<TContext>(context);
			foreach (System.Collections.Generic.KeyValuePair<object, TItem> pair in GetKeyedItems(source, items)) {
				object key = pair.Key;
				TItem item = pair.Value;
				// Unlike Q3Jt, this looks up the node for the item's own key first. The deferred
				// callback captures it, and y31P uses it to choose between creating and updating.
				INode existingNode = context.f().Invoke(key);
				object parentKey = source.a(item);
				INode parentNode = null;
				if ((parentKey!=null)) {
					parentNode = context.f().Invoke(parentKey);
					if ((parentNode==null)) {
						context.j().Invoke(key, parentKey, new System.Action<INode>(delegate(INode resolvedParent)
						{
							y31P<TContext>(source, context, onCreated, onExisting, existingNode, resolvedParent, item, key);
						}));
						// Skipping the direct y31P call means the item is handled only once,
						// inside the callback.
						continue;
					}
				}
				y31P<TContext>(source, context, onCreated, onExisting, existingNode, parentNode, item, key);
			}
		}
		internal static void y31P<TContext>(j3JF<TItem> source, J37Y<TContext> context, System.Action<object, INode, object> onCreated, System.Action<object, INode, object> onExisting, INode existingNode, INode parentNode, TItem item, object key)
		{
			if ((existingNode==null)) {
				CreateNode<TContext>(context, source, onCreated, parentNode, item, key);
			} else {
				UpdateNode<TContext>(source, context, onExisting, existingNode, parentNode, item, key);
			}
		}
		private static void UpdateNode<TContext>(j3JF<TItem> source, J37Y<TContext> context, System.Action<object, INode, object> onExisting, INode node, INode parentNode, TItem item, object key)
		{
			// onExisting runs even when the update is skipped, whereas CreateNode calls its
			// callback only after creating a node.
			if ((!context.h().Invoke(key))) {
				source.a().l0UH(context.e(), node, parentNode, item);
			}
			onExisting.Invoke(key, node, (object)item);
		}
	}
}
