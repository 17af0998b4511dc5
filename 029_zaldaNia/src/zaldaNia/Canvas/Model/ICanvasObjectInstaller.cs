/*
 * Installs an item of type T through an ICanvasObjectContext.
 */
namespace zaldaNia.Canvas.Model
{
    using System.Reflection;

    public interface ICanvasObjectInstaller<T>
    {
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        void Install(ICanvasObjectContext context, T item);
    }
}
