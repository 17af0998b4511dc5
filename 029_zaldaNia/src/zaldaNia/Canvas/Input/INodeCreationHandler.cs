namespace zaldaNia.Canvas.Input{using System;using System.Windows.Input;using zaldaNia.Canvas.Geometry.Structs;using zaldaNia.Support;public enum KeyEventKind{None,Pressed,Typed,Released}}
