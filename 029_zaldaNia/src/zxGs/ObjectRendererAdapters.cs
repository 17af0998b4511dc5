/*
 * Keeps canvas objects in step with a list of items plus a separate current item.
 * SingleCanvasObjectManager holds at most one object, and ItemCanvasObjectManager combines it with
 * a CanvasObjectListManager. New objects go into Group, or into Canvas.fxIn when Group is null.
 * The combined manager skips every update while Canvas is null. After each update it brings the
 * current item's object to the front.
 */
using System.Collections.Generic;
using System.Windows;

namespace zxGs;

internal sealed class SingleCanvasObjectManager<TItem> where TItem : class
{
	private zaldaNia.Controls.CanvasControl canvas;
	private DV0m canvasObject;
	private TV0D descriptor;
	private uVeZ group;

	public uVeZ Group
	{
		get { return group; }
		set
		{
			if (group != value)
			{
				group = value;
				if (canvasObject != null)
				{
					canvasObject.Group = value ?? Canvas.fxIn;
				}
			}
		}
	}

	public TV0D Descriptor
	{
		get { return descriptor; }
		set
		{
			if (descriptor != value)
			{
				descriptor = value;
				if (canvasObject != null)
				{
					var item = canvasObject.UserObject as TItem;
					// Removing the object and adding it again rebuilds it with the new descriptor,
					// because Update passes the descriptor only when it creates an object.
					Update(null);
					Update(item);
				}
			}
		}
	}

	public zaldaNia.Controls.CanvasControl Canvas
	{
		get { return canvas; }
		set { canvas = value; }
	}

	public DV0m CanvasObject
	{
		get { return canvasObject; }
	}

	/// <summary>
	/// If an object exists, a non-null item replaces its UserObject and a null item removes it. If
	/// no object exists, a non-null item creates one. With no object and a null item, the result is
	/// null.
	/// </summary>
	public DV0m Update(TItem item)
	{
		if (canvasObject != null)
		{
			if (item != null)
			{
				canvasObject.UserObject = item;
			}
			else
			{
				canvasObject.Remove();
				canvasObject = null;
			}
		}
		else if (item != null)
		{
			var targetGroup = Group;
			if (targetGroup == null)
			{
				targetGroup = Canvas.fxIn;
			}

			canvasObject = targetGroup.AddChild(item, Descriptor);
		}

		return canvasObject;
	}

	public void Clear()
	{
		Update(null);
	}
}

internal sealed class ItemCanvasObjectManager<TItem> where TItem : class
{
	private readonly CanvasObjectListManager<TItem> listManager;
	private readonly SingleCanvasObjectManager<TItem> currentItemManager;

	public ItemCanvasObjectManager()
	{
		currentItemManager = new SingleCanvasObjectManager<TItem>();
		listManager = new CanvasObjectListManager<TItem>();
	}

	public zaldaNia.Controls.CanvasControl Canvas
	{
		get { return listManager.Canvas; }
		set
		{
			listManager.Canvas = value;
			currentItemManager.Canvas = value;
		}
	}

	public TV0D Descriptor
	{
		get { return listManager.Descriptor; }
		// This descriptor applies only to the list objects. The current item uses
		// CurrentItemDescriptor.
		set { listManager.Descriptor = value; }
	}

	public TV0D CurrentItemDescriptor
	{
		get { return currentItemManager.Descriptor; }
		set { currentItemManager.Descriptor = value; }
	}

	public uVeZ Group
	{
		get { return listManager.Group; }
		set
		{
			listManager.Group = value;
			currentItemManager.Group = value;
		}
	}

	public void UpdateCurrentItem(TItem currentItem)
	{
		if (Canvas != null)
		{
			var canvasObject = currentItemManager.Update(currentItem);
			if (canvasObject != null)
			{
				canvasObject.ToFront();
			}
		}
	}

	public void UpdateItems(IEnumerable<TItem> items)
	{
		if (Canvas != null)
		{
			listManager.Update(items);
			// Keeps the current item's object in front of any list objects the update may have
			// added.
			if (currentItemManager.CanvasObject != null)
			{
				currentItemManager.CanvasObject.ToFront();
			}
		}
	}

	public void Update(IEnumerable<TItem> items, TItem currentItem)
	{
		if (Canvas != null)
		{
			// The list is updated first so that the current item's ToFront comes after any new
			// list objects.
			listManager.Update(items);
			var canvasObject = currentItemManager.Update(currentItem);
			if (canvasObject != null)
			{
				canvasObject.ToFront();
			}
		}
	}

	/// <summary>
	/// Unlike the update methods, Clear runs even when Canvas is null.
	/// </summary>
	public void Clear()
	{
		listManager.Clear();
		currentItemManager.Clear();
	}
}
