/*
 * Maps items to ids and back again, and looking up an id may return null.
 */
namespace zxGs
{
    public interface IItemIdMapper
    {
        [Fxfb]
        object GetId([Fxfb] PVsq context, [Fxfb] GxZi originalItem);
        [CanBeNull]
        GxZi GetItem([Fxfb] PVsq context, [Fxfb] object id);
    }
}
