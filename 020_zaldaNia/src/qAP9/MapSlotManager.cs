/*
 * Manages integer slot indices into each element's fhhL object array, so a node or edge map stores
 * one value per element at a fixed index. Free slots form a stack in freeSlots. When no slot is
 * free, every element's array grows by growth. Disposing a map clears its slot in every element
 * and returns the slot to the stack. CopyNodeData and CopyEdgeData copy the values of the live
 * maps between two elements.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class MapSlotManager
	{
		internal int slotCount;

		internal int growth;

		internal Lqf3 freeSlots;

		internal Lqf3 maps;

		private MapSlotManager()
		{
		}

		internal MapSlotManager(int slotCount)
			: this(slotCount, 3)
		{
		}

		internal MapSlotManager(int slotCount, int growth)
		{
			this.slotCount = slotCount;
			this.growth = growth;
			freeSlots = new Lqf3();
			// Slots are pushed in descending order, so taking from the end hands out 0 first; for
			// slotCount 3 the list is [2, 1, 0].
			for (int slot = this.slotCount - 1; slot >= 0; slot--)
			{
				freeSlots.Add(slot);
			}
			maps = new Lqf3();
		}

		/// <summary>
		/// Takes the last free slot unless freeSlots.rr() holds, in which case it grows capacity.
		/// Example: slotCount 5 and growth 3 give arrays of 8, slots 7 and 6 are pushed, slot 5 is
		/// returned, and slotCount becomes 8.
		/// </summary>
		private int AcquireSlot(YqXS elements)
		{
			int slot;
			if (!freeSlots.rr())
			{
				slot = gqw7.b((IConvertible)freeSlots.rm(freeSlots.get_Count() - 1));
			}
			else
			{
				GrowAll(elements, slotCount, slotCount + growth);
				for (int newSlot = slotCount + growth - 1; newSlot > slotCount; newSlot--)
				{
					freeSlots.Add(newSlot);
				}
				slot = slotCount;
				slotCount += growth;
			}
			return slot;
		}

		internal virtual NqCc CreateNodeMap(YqXS elements, string name)
		{
			int slot = AcquireSlot(elements);
			NqCc map = new PqC2(slot, name, this);
			maps.Add(map);
			// A slot may have held a disposed map's values, so it is nulled in every element
			// before the new map uses it.
			ClearSlot(elements, slot);
			return map;
		}

		internal virtual XqXT CreateEdgeMap(YqXS elements, string name)
		{
			int slot = AcquireSlot(elements);
			XqXT map = new jqXO(slot, name, this);
			maps.Add(map);
			ClearSlot(elements, slot);
			return map;
		}

		internal virtual void GrowAll(YqXS elements, int oldSize, int newSize)
		{
			for (MhhC element = elements.c(); element != null; element = elements.a(element))
			{
				// Copies the first oldSize entries into a new array of newSize, leaving the added
				// slots null.
				object[] data = new object[newSize];
				Array.Copy(element.fhhL, 0, data, 0, oldSize);
				element.fhhL = data;
			}
		}

		internal virtual void Grow(MhhC element, int oldSize, int newSize)
		{
			object[] data = new object[newSize];
			Array.Copy(element.fhhL, 0, data, 0, oldSize);
			element.fhhL = data;
		}

		internal virtual void ClearSlot(YqXS elements, int slot)
		{
			for (MhhC element = elements.c(); element != null; element = elements.a(element))
			{
				element.fhhL[slot] = null;
			}
		}

		/// <summary>
		/// Maps that are not PqC2 are ignored. A map owned by another manager, or one for which a()
		/// already holds, throws.
		/// </summary>
		internal virtual void DisposeNodeMap(NqCc map, YqXS elements)
		{
			if (map is PqC2)
			{
				PqC2 nodeMap = (PqC2)map;
				if (nodeMap.uqCN != this)
				{
					throw new ArgumentException("Map does not belong to this graph!");
				}
				if (nodeMap.a())
				{
					throw new InvalidOperationException("Map has been already disposed !");
				}
				nodeMap.b();
				int slot = nodeMap.oqCb;
				// The check keeps a slot from entering freeSlots twice, so it cannot be handed to
				// two maps.
				if (!freeSlots.Contains(slot))
				{
					ClearSlot(elements, slot);
					freeSlots.Add(slot);
					maps.Remove(map);
				}
			}
		}

		internal virtual void DisposeEdgeMap(XqXT map, YqXS elements)
		{
			if (map is jqXO)
			{
				jqXO edgeMap = (jqXO)map;
				if (edgeMap.VqX9 != this)
				{
					throw new ArgumentException("Map does not belong to this graph!");
				}
				if (edgeMap.a())
				{
					throw new InvalidOperationException("Map has been already disposed !");
				}
				edgeMap.b();
				int slot = edgeMap.TqX1;
				if (!freeSlots.Contains(slot))
				{
					ClearSlot(elements, slot);
					freeSlots.Add(slot);
					maps.Remove(map);
				}
			}
		}

		internal virtual NqCc[] GetNodeMaps()
		{
			NqCc[] result = new NqCc[maps.get_Count()];
			for (int i = 0; i < maps.get_Count(); i++)
			{
				// Expects maps to hold only PqC2 entries, since each one is cast.
				result[i] = (PqC2)maps.get_Item(i);
			}
			return result;
		}

		internal virtual XqXT[] GetEdgeMaps()
		{
			XqXT[] result = new XqXT[maps.get_Count()];
			for (int i = 0; i < maps.get_Count(); i++)
			{
				result[i] = (jqXO)maps.get_Item(i);
			}
			return result;
		}

		internal virtual void CopyNodeData(rAp6 source, rAp6 target)
		{
			for (int i = 0; i < maps.get_Count(); i++)
			{
				int slot = ((PqC2)maps.get_Item(i)).oqCb;
				target.fhhL[slot] = source.fhhL[slot];
			}
		}

		internal virtual void CopyEdgeData(Edge source, Edge target)
		{
			for (int i = 0; i < maps.get_Count(); i++)
			{
				int slot = ((jqXO)maps.get_Item(i)).TqX1;
				target.fhhL[slot] = source.fhhL[slot];
			}
		}

		/// <summary>
		/// Copies the counters and clones both lists; the elements' fhhL arrays are not touched.
		/// </summary>
		internal virtual MapSlotManager CreateCopy()
		{
			MapSlotManager copy = new MapSlotManager();
			copy.slotCount = slotCount;
			copy.growth = growth;
			copy.maps = (Lqf3)maps.Clone();
			copy.freeSlots = (Lqf3)freeSlots.Clone();
			return copy;
		}
	}
}
