/*
 * Layered defaults for nodes, edges and labels, where each setting left unset on one layer is read
 * from a parent layer that a delegate supplies, plus a registry that holds callbacks until the
 * node they refer to is known. Each getter returns the local field when it is set and otherwise
 * asks GetParent again, so the result follows the current parent. The I0y5 and i0y4 methods decide
 * whether callers get a shared style or layout instance or their own clone. PendingNodeReferences
 * collects callbacks per referenced key through Register and fires them through Resolve with the
 * node, or through ResolveUndeclared with null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Z36M;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zxGs
{
	internal class FallbackNodeDefaults : n3E7
	{
		/// <summary>
		/// The provider is called on every fallback read rather than once, so the parent can change
		/// between reads.
		/// </summary>
		public FallbackNodeDefaults([Fxfb] Func<n3E7> parentProvider)
		{
			this.parentProvider = parentProvider;
		}

		public Fxkm Style
		{
			get
			{
				return this.style ?? this.GetParent().Style;
			}
			set
			{
				this.style = value;
			}
		}

		/// <summary>
		/// Returns the style a new node should get: the shared instance when the effective share
		/// flag is true, otherwise a clone of the local style or whatever the parent hands out.
		/// </summary>
		public Fxkm I0y5()
		{
			n3E7 parent = this.GetParent();
			// A local share flag that differs from the parent's, with no local style, needs its
			// own branch. Plain delegation to parent.I0y5 would apply the parent's flag instead.
			// For example, local true and parent false gives parent.Style itself, and local false
			// and parent true clones the parent's shared instance.
			if (this.style == null && this.shareStyleInstance.HasValue && this.shareStyleInstance.Value != parent.ShareStyleInstance)
			{
				return this.ShareStyleInstance ? parent.Style : (Fxkm)parent.I0y5().Clone();
			}
			if (this.ShareStyleInstance)
			{
				return this.Style;
			}
			return this.style != null ? (Fxkm)this.style.Clone() : parent.I0y5();
		}

		public bool ShareStyleInstance
		{
			get
			{
				return this.shareStyleInstance ?? this.GetParent().ShareStyleInstance;
			}
			set
			{
				this.shareStyleInstance = value;
			}
		}

		public e3EU Ports
		{
			get
			{
				return this.ports ?? this.GetParent().Ports;
			}
			set
			{
				this.ports = value;
			}
		}

		public kxlL Labels
		{
			get
			{
				return this.labels ?? this.GetParent().Labels;
			}
			set
			{
				this.labels = value;
			}
		}

		public SizeD Size
		{
			get
			{
				return this.size ?? this.GetParent().Size;
			}
			set
			{
				// Throws ArgumentException and leaves the stored size unchanged when D3EN.I3Ei
				// flags the value, which the message describes as containing NaN.
				if (D3EN.I3Ei(value))
				{
					throw new ArgumentException("The size must not contain a NaN value.", "value");
				}
				this.size = value;
			}
		}

		[Fxfb]
		protected virtual n3E7 GetParent()
		{
			return this.parentProvider();
		}

		[CanBeNull]
		private Fxkm style;

		[CanBeNull]
		private bool? shareStyleInstance;

		[CanBeNull]
		private e3EU ports;

		[CanBeNull]
		private kxlL labels;

		/// <summary>
		/// Null means this layer inherits the size from its parent.
		/// </summary>
		[CanBeNull]
		private SizeD? size;

		[Fxfb]
		private readonly Func<n3E7> parentProvider;
	}

	internal class FallbackEdgeDefaults : r3EJ
	{
		public FallbackEdgeDefaults([Fxfb] Func<r3EJ> parentProvider)
		{
			this.parentProvider = parentProvider;
		}

		public ExDs Style
		{
			get
			{
				return this.style ?? this.GetParent().Style;
			}
			set
			{
				this.style = value;
			}
		}

		/// <summary>
		/// Same selection rule as the node version, applied to the edge style and edge share flag.
		/// </summary>
		public ExDs I0y5()
		{
			r3EJ parent = this.GetParent();
			if (this.style == null && this.shareStyleInstance.HasValue && this.shareStyleInstance.Value != parent.ShareStyleInstance)
			{
				return this.ShareStyleInstance ? parent.Style : (ExDs)parent.I0y5().Clone();
			}
			if (this.ShareStyleInstance)
			{
				return this.Style;
			}
			return this.style != null ? (ExDs)this.style.Clone() : parent.I0y5();
		}

		public bool ShareStyleInstance
		{
			get
			{
				return this.shareStyleInstance ?? this.GetParent().ShareStyleInstance;
			}
			set
			{
				this.shareStyleInstance = value;
			}
		}

		public e3EU Ports
		{
			get
			{
				return this.ports ?? this.GetParent().Ports;
			}
			set
			{
				this.ports = value;
			}
		}

		public kxlL Labels
		{
			get
			{
				return this.labels ?? this.GetParent().Labels;
			}
			set
			{
				this.labels = value;
			}
		}

		[Fxfb]
		protected virtual r3EJ GetParent()
		{
			return this.parentProvider();
		}

		[CanBeNull]
		private ExDs style;

		[CanBeNull]
		private bool? shareStyleInstance;

		[CanBeNull]
		private e3EU ports;

		[CanBeNull]
		private kxlL labels;

		[Fxfb]
		private readonly Func<r3EJ> parentProvider;
	}

	internal class FallbackLabelDefaults : kxlL
	{
		public FallbackLabelDefaults([Fxfb] Func<kxlL> parentProvider)
		{
			this.parentProvider = parentProvider;
		}

		public WxZ6 Style
		{
			get
			{
				return this.style ?? this.GetParent().Style;
			}
			set
			{
				this.style = value;
			}
		}

		/// <summary>
		/// The owner is not used here. It is only passed on to the parent's I0y5 when delegating.
		/// </summary>
		public WxZ6 I0y5(zxZu owner)
		{
			kxlL parent = this.GetParent();
			if (this.style == null && this.shareStyleInstance.HasValue && this.shareStyleInstance.Value != parent.ShareStyleInstance)
			{
				return this.ShareStyleInstance ? parent.Style : (WxZ6)parent.I0y5(owner).Clone();
			}
			if (this.ShareStyleInstance)
			{
				return this.Style;
			}
			return this.style != null ? (WxZ6)this.style.Clone() : parent.I0y5(owner);
		}

		/// <summary>
		/// Same share-or-clone rule as I0y5, but for the layout parameter, governed by its own
		/// share flag rather than the style flag.
		/// </summary>
		public Tx8L i0y4(zxZu owner)
		{
			kxlL parent = this.GetParent();
			if (this.layoutParameter == null && this.shareLayoutParameterInstance.HasValue && this.shareLayoutParameterInstance.Value != parent.ShareLayoutParameterInstance)
			{
				return this.ShareLayoutParameterInstance ? parent.LayoutParameter : (Tx8L)parent.i0y4(owner).Clone();
			}
			if (this.ShareLayoutParameterInstance)
			{
				return this.LayoutParameter;
			}
			return this.layoutParameter != null ? (Tx8L)this.layoutParameter.Clone() : parent.i0y4(owner);
		}

		public bool ShareStyleInstance
		{
			get
			{
				return this.shareStyleInstance ?? this.GetParent().ShareStyleInstance;
			}
			set
			{
				this.shareStyleInstance = value;
			}
		}

		public bool ShareLayoutParameterInstance
		{
			get
			{
				return this.shareLayoutParameterInstance ?? this.GetParent().ShareLayoutParameterInstance;
			}
			set
			{
				this.shareLayoutParameterInstance = value;
			}
		}

		public bool AutoAdjustPreferredSize
		{
			get
			{
				return this.autoAdjustPreferredSize ?? this.GetParent().AutoAdjustPreferredSize;
			}
			set
			{
				this.autoAdjustPreferredSize = value;
			}
		}


		public Tx8L LayoutParameter
		{
			get
			{
				return this.layoutParameter ?? this.GetParent().LayoutParameter;
			}
			set
			{
				this.layoutParameter = value;
			}
		}

		[Fxfb]
		protected virtual kxlL GetParent()
		{
			return this.parentProvider();
		}

		[CanBeNull]
		private WxZ6 style;

		[CanBeNull]
		private Tx8L layoutParameter;

		[CanBeNull]
		private bool? shareStyleInstance;

		[CanBeNull]
		private bool? shareLayoutParameterInstance;

		[CanBeNull]
		private bool? autoAdjustPreferredSize;

		[Fxfb]
		private readonly Func<kxlL> parentProvider;
	}

	/// <summary>
	/// Defers work that needs a node until that node can be looked up by key.
	/// </summary>
	internal class PendingNodeReferences
	{
		public void Clear()
		{
			this.declaredKeys.Clear();
			this.pendingCallbacks.Clear();
		}

		public void ClearDeclaredKeys()
		{
			this.declaredKeys.Clear();
		}

		/// <summary>
		/// A null declaredKey records no declaration. Callbacks add up per referenced key in the
		/// order they are registered.
		/// </summary>
		public void Register([CanBeNull] object declaredKey, [Fxfb] object referencedKey, [Fxfb] Action<INode> callback)
		{
			if (declaredKey != null)
			{
				this.declaredKeys.Add(declaredKey);
			}
			List<Action<INode>> callbacks;
			if (!this.pendingCallbacks.TryGetValue(referencedKey, out callbacks))
			{
				this.pendingCallbacks[referencedKey] = (callbacks = new List<Action<INode>>());
			}
			callbacks.Add(callback);
		}

		public void ResolveUndeclared()
		{
			// The matches are copied with ToList before the loop because removing entries while
			// enumerating the dictionary itself would throw.
			foreach (var kvp in Enumerable.ToList<KeyValuePair<object, List<Action<INode>>>>(Enumerable.Where<KeyValuePair<object, List<Action<INode>>>>(this.pendingCallbacks, new Func<KeyValuePair<object, List<Action<INode>>>, bool>(this.IsUndeclared))))
			{
				// The entry is removed before its callbacks run, so a callback that registers the
				// same key starts a new list. Each callback here receives null.
				this.pendingCallbacks.Remove(kvp.Key);
				using (List<Action<INode>>.Enumerator enumerator2 = kvp.Value.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						enumerator2.Current(null);
					}
				}
			}
		}

		/// <summary>
		/// An unknown key does nothing. Because the key is removed, a second Resolve for it finds
		/// no callbacks.
		/// </summary>
		public void Resolve(object key, INode node)
		{
			List<Action<INode>> list;
			if (this.pendingCallbacks.TryGetValue(key, out list))
			{
				this.pendingCallbacks.Remove(key);
				using (List<Action<INode>>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						enumerator.Current(node);
					}
				}
			}
		}

		private bool IsUndeclared(KeyValuePair<object, List<Action<INode>>> entry)
		{
			return !this.declaredKeys.Contains(entry.Key);
		}

		private readonly Dictionary<object, List<Action<INode>>> pendingCallbacks = new Dictionary<object, List<Action<INode>>>();

		/// <summary>
		/// Only IsUndeclared reads this. ClearDeclaredKeys empties it but keeps pending callbacks,
		/// which a later ResolveUndeclared then treats as undeclared.
		/// </summary>
		private readonly J3Mk<object> declaredKeys = new J3Mk<object>();
	}
}
