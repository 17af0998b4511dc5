/*
 * Per-axis snap flags: NotSnapped is zero, and SnappedXY sets both the X and Y bits.
 */
namespace zaldaNia.Canvas.Input{using System;
[Flags]public enum SnapState{SnappedX=1,SnappedY=2,SnappedXY=SnappedX|SnappedY,NotSnapped=0}}
