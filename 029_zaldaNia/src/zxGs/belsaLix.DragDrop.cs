using System.Windows.Input;
using zaldaNia.Geometry;

namespace zxGs
{
    /// <summary>
    ///   Event arguments for input mode events that concern a single item.
    /// </summary>
    public class ItemInputEventArgs<T> : f3bg
    {
        /// <summary>
        ///  Gets the item for this event.
        /// </summary>
        [Fxfb]
        public T Item
        {
            get => item;
            private set => item = value;
        }

        private T item;
        public ItemInputEventArgs(
            [Fxfb] T item,
            [Fxfb] ex9E context,
            PointD location,
            ModifierKeys modifiers = ModifierKeys.None,
            WVdP buttons = WVdP.Left,
            int clickCount = 1) : base(context, location, modifiers, buttons, clickCount)
        {
            // The item is stored after the base constructor has set the context, location,
            // modifiers, buttons and click count.
            Item = item;
        }
    }
}
