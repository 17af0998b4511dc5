/*
 * An undo-related request that carries a command name, a document id, an action kind and one
 * untyped argument. The kinds are open and close for global and for local, plus ActionRecord.
 */
using System;
using JetBrains.Application.Alter;
using JetBrains.Application.ComponentModel;
using JetBrains.Application.Parts;
using JetBrains.DocumentModel;
using JetBrains.Rd.Reflection;
using JetBrains.Rd.Base;
using JetBrains.Platform.VisualStudio.Protocol;
using JetBrains.Util.Interop;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel
{
  [RdType]
  [RdScalar]
  public class AlterUndoActionRequest : IAlterRequest
  {
    public AlterUndoActionRequest(string commandName, RunningDocumentId documentId, ActionType actionType, object arg0 = null)
    {
      CommandName = commandName;
      Action = actionType;
      DocumentId = documentId;
      Arg0 = arg0;
    }

    /// <summary>
    /// Used where no document applies: the command name is empty and the id is
    /// RunningDocumentId.Invalid.
    /// </summary>
    public AlterUndoActionRequest(ActionType action, object arg0) : this(string.Empty, RunningDocumentId.Invalid, action, arg0)
    {
    }

    public string CommandName { get; }
    public ActionType Action { get; }
    public RunningDocumentId DocumentId { get; }
    /// <summary>
    /// Untyped and null by default; ToString prints it through its own ToString.
    /// </summary>
    public object Arg0 { get; }

    public override string ToString() => $"{nameof(CommandName)}: {CommandName}, {nameof(Action)}: {Action}, {nameof(DocumentId)}: {DocumentId}, {nameof(Arg0)}: {Arg0}";

    public enum ActionType
    {
      OpenGlobal,
      CloseGlobal,
      OpenLocal,
      CloseLocal,
      ActionRecord
    }
  }
}
