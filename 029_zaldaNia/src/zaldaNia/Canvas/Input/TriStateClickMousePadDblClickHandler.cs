 namespace zaldaNia.Canvas.Input{public enum DoubleTapMode{DoubleTapOnly,InitialSingleAndDoubleTap,BothSingleTapsAndDoubleTap}}
