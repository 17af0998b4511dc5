/*
 * Contract for an object placed in an ordered canvas group. It carries visibility, a dirty flag,
 * an optional group, an optional user object and a descriptor. Its ordering methods each return an
 * ICanvasObject, and its Next and Previous neighbours may be null.
 */
namespace zxGs
{
	public interface ICanvasObject
    {
        // properties
        bool Visible { get; set; }
        bool Dirty { get; set; }

        [CanBeNull]
        uVeZ Group { get; set; }
        [CanBeNull]
        object UserObject { get; set; }

        [Fxfb]
        TV0D Descriptor { get; set; }

        // hierarchy
        [Fxfb]
        ICanvasObject ToFront();
        [Fxfb]
        ICanvasObject ToBack();
        [Fxfb]
        ICanvasObject Raise();
        [Fxfb]
        ICanvasObject Lower();
        [Fxfb]
        ICanvasObject Above([Fxfb] ICanvasObject reference);
        [Fxfb]
        ICanvasObject Below([Fxfb] ICanvasObject reference);
        [CanBeNull]
        ICanvasObject Next { get; }
        [CanBeNull]
        ICanvasObject Previous { get; }

        void Invalidate();
        void Remove();
    }
}
