/*
 * Defines the single step that installs an item of type T into a canvas context.
 */
namespace zaldaNia.Canvas.Model{using System.Reflection;using zaldaNia.Support;
public interface IModelInstaller<T>{[Obfuscation(StripAfterObfuscation=false,Exclude=true)]void Install(ICanvasContext context,T item);}}
