 namespace zaldaNia.Canvas.Input{public enum TouchEventKind{None,Moved,Down,Up,Entered,Exited,Tapped,LongPress,LostCapture}}
