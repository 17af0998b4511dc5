/*
 * Factory that creates an input handler for given key and data types and may return null.
 */
namespace zxGs
{
    public interface IInputHandlerFactory
    {
        [CanBeNull]
        IInputHandler CreateInputHandler<TKey, TData>([Fxfb] k3nn args);
    }
}
