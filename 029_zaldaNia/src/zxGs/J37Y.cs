/*
 * Forwards item events from two kinds of source to three replaceable callbacks, and stores further
 * delegates and a target for the code that configures it. h37t and b37u attach an added, a removed
 * and a changed handler to a source, and each handler passes the event's Item and h32o() result to
 * AddedCallback, RemovedCallback or ChangedCallback. Both methods share one set of subscribed
 * sources and one list of undo actions, so a source is hooked up only once until x37z detaches all
 * handlers and resets both collections.
 */
using zaldaNia.Graph;

namespace zxGs
{
	using ItemCallback = System.Action<sxyv, object>;

	using ItemMap = System.Collections.Generic.IDictionary<object, sxyv>;

	using ItemEventHandler = System.EventHandler<s32Z<sxyv, object>>;

	using NodeCallback = System.Action<object, object, System.Action<zaldaNia.Graph.INode>>;

	internal class J37Y<TTarget>
	{
		private TTarget target;
		private ItemCallback addedCallback;
		private ItemCallback removedCallback;
		private ItemCallback changedCallback;
		private ox6I context;
		private System.Func<object, INode> nodeSelector;
		private System.Func<object, txO9> valueSelector;
		private System.Func<object, bool> filter;
		private System.Func<object, bool> secondaryFilter;
		private NodeCallback nodeVisitor;
		private System.Action<object, txO9, object> firstValueHandler;
		private System.Action<object, txO9, object> secondValueHandler;
		private System.Action<object, txO9, object> thirdValueHandler;
		private System.Action<object, txO9, object> fourthValueHandler;
		private System.Func<object, zxZu, ItemMap> itemMapFactory;
		private System.Func<object, zxZu, System.Collections.Generic.IDictionary<object, object>> objectMapFactory;

		public TTarget Target
		{
			get
			{
				return target;
			}
			set
			{
				target = value;
			}
		}

		public ItemCallback AddedCallback
		{
			get
			{
				return addedCallback;
			}
			set
			{
				addedCallback = value;
			}
		}

		public ItemCallback RemovedCallback
		{
			get
			{
				return removedCallback;
			}
			set
			{
				removedCallback = value;
			}
		}

		public ItemCallback ChangedCallback
		{
			get
			{
				return changedCallback;
			}
			set
			{
				changedCallback = value;
			}
		}

		public ox6I Context
		{
			get
			{
				return context;
			}
			set
			{
				context = value;
			}
		}

		public System.Func<object, INode> NodeSelector
		{
			get
			{
				return nodeSelector;
			}
			set
			{
				nodeSelector = value;
			}
		}

		public System.Func<object, txO9> ValueSelector
		{
			get
			{
				return valueSelector;
			}
			set
			{
				valueSelector = value;
			}
		}

		public System.Func<object, bool> Filter
		{
			get
			{
				return filter;
			}
			set
			{
				filter = value;
			}
		}

		public System.Func<object, bool> SecondaryFilter
		{
			get
			{
				return secondaryFilter;
			}
			set
			{
				secondaryFilter = value;
			}
		}

		public NodeCallback NodeVisitor
		{
			get
			{
				return nodeVisitor;
			}
			set
			{
				nodeVisitor = value;
			}
		}

		public System.Action<object, txO9, object> FirstValueHandler
		{
			get
			{
				return firstValueHandler;
			}
			set
			{
				firstValueHandler = value;
			}
		}

		public System.Action<object, txO9, object> SecondValueHandler
		{
			get
			{
				return secondValueHandler;
			}
			set
			{
				secondValueHandler = value;
			}
		}

		public System.Action<object, txO9, object> ThirdValueHandler
		{
			get
			{
				return thirdValueHandler;
			}
			set
			{
				thirdValueHandler = value;
			}
		}

		public System.Action<object, txO9, object> FourthValueHandler
		{
			get
			{
				return fourthValueHandler;
			}
			set
			{
				fourthValueHandler = value;
			}
		}

		public System.Func<object, zxZu, ItemMap> ItemMapFactory
		{
			get
			{
				return itemMapFactory;
			}
			set
			{
				itemMapFactory = value;
			}
		}

		public System.Func<object, zxZu, System.Collections.Generic.IDictionary<object, object>> ObjectMapFactory
		{
			get
			{
				return objectMapFactory;
			}
			set
			{
				objectMapFactory = value;
			}
		}

		public void h37t<TItem>(a3vl<TItem> q)
		{
			// HashSet.Add returns false for a source already subscribed through either overload,
			// so a repeated call attaches no second set of handlers and each event still reaches
			// the callbacks once.
			if (!subscribedSources.Add(q))
			{
				return;
			}
			// The lambdas read the callback properties when an event fires, not when they are
			// created. A callback replaced after subscribing takes effect for later events, and
			// each callback must be set before its event can fire.
			var addedHandler = new ItemEventHandler((object sender, s32Z<sxyv, object> args) => AddedCallback(args.Item, args.h32o()));
			var removedHandler = new ItemEventHandler((object sender, s32Z<sxyv, object> args) => RemovedCallback(args.Item, args.h32o()));
			var changedHandler = new ItemEventHandler((object sender, s32Z<sxyv, object> args) => ChangedCallback(args.Item, args.h32o()));
			q.n32w(addedHandler);
			q.Q32V(removedHandler);
			q.C320(changedHandler);
			// The same handler instances are captured here, because detaching needs the exact
			// delegates that were attached.
			unsubscribeActions.Add(() => {
				q.R32x(addedHandler);
				q.R32g(removedHandler);
				q.E32e(changedHandler);
			});
		}

		public void b37u<TItem>(o32C<TItem> q)
		{
			// Shares subscribedSources with h37t, so one object passed to both methods is
			// subscribed only by the first call.
			if (!subscribedSources.Add(q))
			{
				return;
			}
			var addedHandler = new ItemEventHandler((object sender, s32Z<sxyv, object> args) => AddedCallback(args.Item, args.h32o()));
			var removedHandler = new ItemEventHandler((object sender, s32Z<sxyv, object> args) => RemovedCallback(args.Item, args.h32o()));
			var changedHandler = new ItemEventHandler((object sender, s32Z<sxyv, object> args) => ChangedCallback(args.Item, args.h32o()));
			q.M3HV(addedHandler);
			q.I3H0(removedHandler);
			q.X3HB(changedHandler);
			unsubscribeActions.Add(() => {
				q.l3Hg(addedHandler);
				q.L3He(removedHandler);
				q.l3Hb(changedHandler);
			});
		}

		public void x37z()
		{
			// Runs one undo action per successful subscription, in subscription order.
			foreach (var action in unsubscribeActions)
			{
				action();
			}
			// Clearing both collections lets the same sources be subscribed again by a later h37t
			// or b37u call.
			subscribedSources.Clear();
			unsubscribeActions.Clear();
		}

		/// <summary>
		/// Compares sources by their default equality, which is object identity unless the source
		/// type overrides Equals.
		/// </summary>
		private System.Collections.Generic.HashSet<object> subscribedSources = new System.Collections.Generic.HashSet<object>();

		/// <summary>
		/// Holds one action per subscribed source, each detaching the three handlers that call
		/// attached.
		/// </summary>
		private System.Collections.Generic.List<System.Action> unsubscribeActions = new System.Collections.Generic.List<System.Action>();
	}
}
