/*
 * Declares a canvas event delegate and a filter that judges each event by returning a bool.
 */
namespace zaldaNia.Canvas.Input{using System;using System.ComponentModel;
public delegate void CanvasEventHandler(object sender,qdcrmsnnameatogikefi args);public interface IEventFilter{bool Filter(object eventSource,System.EventArgs eventArg);}}
