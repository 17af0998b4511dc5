/*
 * Context handed to ICanvasObjectInstaller.Install, exposing a canvas object group and a canvas,
 * both marked not null, and a method for registering canvas objects.
 */
namespace zaldaNia.Canvas.Model
{
    using zaldaNia.Canvas;
    using zaldaNia.Support;
    using zaldaNia.Support.Annotations;

    public interface ICanvasObjectContext : ILookupable
    {
        [NotNull]
        CanvasObjectGroup CanvasObjectGroup { get; }

        [NotNull]
        CanvasControl Canvas { get; }

        void RegisterCanvasObject(zaldaNia.Canvas.Model.CanvasObject canvasObject);
    }
}
