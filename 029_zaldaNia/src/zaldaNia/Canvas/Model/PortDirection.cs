 namespace zaldaNia.Canvas.Model{public enum PortDirection{FlowRight,FlowLeft,Positive,Negative,Left,Right,Up,Down}}
