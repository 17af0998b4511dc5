/*
 * Holds the data of one key event for a graph-editing extension: modifier keys, key, a repeat
 * count and an offset exposed as Location, all fixed at construction. Only the handled flag can
 * change; SetHandled sets it and IsHandled reads it back.
 */
using System.Runtime.CompilerServices;
using zaldaNia.Geometry;
using ModifierKeys = System.Windows.Input.ModifierKeys;

namespace zaldaNia.Graph.BuiltInGraphsSamplesCode
{
	public class EditGroupBoundsExtension : KeyEventExtension
	{
		private readonly PointD offset;

		private readonly ModifierKeys modifiers;

		private bool consumed;

		private readonly Key key;

		private readonly int count;

		public PointD Location => offset;

		public EditGroupBoundsExtension([SafeForDependencyAnalysis] ExtensionContext context, PointD offset, ModifierKeys modifiers, Key key, int count)
			: base(context)
		{
			this.offset = offset;
			this.modifiers = modifiers;
			this.key = key;
			this.count = count;
		}

		[SpecialName]
		public ModifierKeys GetModifiers()
		{
			return modifiers;
		}

		[SpecialName]
		public bool IsHandled()
		{
			return consumed;
		}

		[SpecialName]
		public void SetHandled(bool consumed)
		{
			this.consumed = consumed;
		}

		[SpecialName]
		public Key GetKey()
		{
			return key;
		}

		[SpecialName]
		public int GetCount()
		{
			return count;
		}
	}
}
