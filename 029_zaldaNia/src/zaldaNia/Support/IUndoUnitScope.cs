namespace zaldaNia.Support{using System;public interface IUndoUnitScope:System.IDisposable{void Cancel();void End();}}
