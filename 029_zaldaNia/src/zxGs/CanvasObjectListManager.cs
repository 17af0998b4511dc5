/*
 * Keeps one canvas object per item, matched by position. Update reuses the existing objects for
 * the leading items, adds new ones to Group (or to Canvas.fxIn when Group is null) and removes any
 * extra objects from the end. Setting Group moves every existing object. Setting Descriptor
 * rebuilds all objects, so Canvas must be assigned before objects are created.
 */
using System;
using System.Collections .Generic ;
using System.Linq;
using System.Windows;

namespace zxGs;

internal sealed class CanvasObjectListManager<TItem> where TItem : class
{
	private zaldaNia.Controls.CanvasControl canvas;
	private TV0D descriptor;
	private uVeZ group;
	private readonly List<DV0m> canvasObjects = new();

	public uVeZ Group
	{
		get { return group; }
		set
		{
			if (group != value)
			{
				group = value;
				if (canvasObjects.Count > 0)
				{
					foreach (var canvasObject in canvasObjects)
					{
						// A null Group means objects live in Canvas.fxIn, so Canvas must be set
						// here.
						var targetGroup = value;
						if (value == null)
						{
							targetGroup = Canvas.fxIn;
						}
						canvasObject.Group = targetGroup;
					}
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
				if (canvasObjects.Count > 0)
				{
					var list = new List<TItem>();
					foreach (var canvasObject in canvasObjects)
					{
						list.Add(canvasObject.UserObject as TItem);
					}

					// Clear followed by Update is needed because Update only uses Descriptor when
					// it creates an object. A plain Update would keep the old descriptor on reused
					// objects.
					Clear();
					Update(list);
				}
			}
		}
	}

	public zaldaNia.Controls.CanvasControl Canvas
	{
		get { return canvas; }
		set { canvas = value; }
	}

	public void Update(IEnumerable<TItem> items)
	{
		var index = 0;
		var enumerator = items.GetEnumerator();
		// Example: with 3 objects and 2 items, objects 0 and 1 get the new items and object 2 is
		// removed below.
		while (enumerator.MoveNext())
		{
			if (canvasObjects.Count <= index)
			{
				var targetGroup = Group;
				if (targetGroup == null)
				{
					targetGroup = Canvas.fxIn;
				}
				var canvasObject = targetGroup.AddChild(enumerator.Current, Descriptor);
				canvasObjects.Add(canvasObject);
			}
			else
			{
				canvasObjects[index].UserObject = enumerator.Current;
			}

			index++;
		}

		while (canvasObjects.Count > index)
		{
			// Removing from the end keeps the indices of the kept objects unchanged.
			canvasObjects[canvasObjects.Count - 1].Remove();
			canvasObjects.RemoveAt(canvasObjects.Count - 1);
		}
	}

	public void Clear()
	{
		Update(xxDX<TItem>.YxDD);
	}
}
