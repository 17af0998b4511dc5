/*
 * Returns, for a canvas control and an item of type T, a sraekradlcradasmcp object.
 */
namespace zaldaNia.Canvas.Model{using zaldaNia.Support.Annotations;public interface ICanvasObjectGroupProvider<T>{
sraekradlcradasmcp GetCanvasObjectGroup(CanvasControl canvas,T forItem);}}
