namespace zaldaNia.Canvas.Model{using zaldaNia.Support.Annotations;public interface IDataItemContainer<T>{T Item{get;}System.Collections.Generic.IList<hginlglpskoqn> CanvasObjects{get;}}}
