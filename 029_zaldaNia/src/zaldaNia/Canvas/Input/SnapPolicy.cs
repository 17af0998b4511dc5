/*
 * Snapping choices: none, or toward the nearest, a greater or a smaller target.
 */
namespace zaldaNia.Canvas.Input{using System;
public enum SnapPolicy{NoSnapping,ToNearest,ToGreater,ToSmaller}}
