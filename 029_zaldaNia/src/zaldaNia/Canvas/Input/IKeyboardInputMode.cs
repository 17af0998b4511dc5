 /*
  * Declares a text event delegate and an input mode that can be toggled, may offer a preferred
  * cursor or null, and takes a write-only controller.
  */
 namespace zaldaNia.Canvas.Input{using zaldaNia.Canvas.Geometry.Structs;using zaldaNia.Support;
public delegate void TextEventHandler(object sender,hnahjhicmhqbksmk te);public interface IControllableInputMode:zaldaNia.Canvas.Input.IInputMode{bool Enabled{get;set;}[zaldaNia.Support.Annotations.CanBeNull]System.Windows.Input.Cursor PreferredCursor{get;}nsmrmkmahblmrkolrkkpn Controller{set;}}}
