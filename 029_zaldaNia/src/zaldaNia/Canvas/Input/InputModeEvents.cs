 namespace zaldaNia.Canvas.Input{public enum InputEventKind{None,Moved,Dragged,Pressed,Released,Entered,Exited,WheelTurned,Clicked,LostCapture}}
