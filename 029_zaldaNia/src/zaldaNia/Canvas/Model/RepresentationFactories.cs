using zaldaNia.Canvas.Drawing;
using zaldaNia.Support;

namespace zaldaNia.Canvas.Model
{
    /// <summary>
    /// Utility class for <see cref="ICanvasObjectGroupProvider{T}"/>s.
    /// </summary>
    public static class GroupSelectorFactory
    {
        /// <summary>
        /// Returns an <see cref="ICanvasObjectGroupProvider{T}"/> that adds the canvas object to the given group.
        /// </summary>
        /// <param name="group">the group the canvas objects are added to.</param>
        public static ICanvasObjectGroupProvider<T> ForGroup<T>(ICanvasObjectGroup group) where T : IModelItem
        {
            // The group is fixed when the provider is made; the canvas and item passed in later
            // are ignored.
            return new GroupSelector<T>(group);
        }

        /// <summary>
        /// Returns an <see cref="ICanvasObjectGroupProvider{T}"/> that adds the canvas object to the root group of the canvas.
        /// </summary>
        public static ICanvasObjectGroupProvider<T> ForRoot<T>() where T : IModelItem
        {
            return new RootSelector<T>();
        }

        private class GroupSelector<T> : ICanvasObjectGroupProvider<T> where T : IModelItem
        {
            private readonly ICanvasObjectGroup group;

            public GroupSelector(ICanvasObjectGroup group)
            {
                this.group = group;
            }

            public ICanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem)
            {
                return group;
            }
        }

        private class RootSelector<T> : ICanvasObjectGroupProvider<T> where T : IModelItem
        {
            public ICanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem)
            {
                // The group is chosen per call, so the same provider can be used with different
                // canvases.
                return canvas.Root;
            }
        }
    }
}
