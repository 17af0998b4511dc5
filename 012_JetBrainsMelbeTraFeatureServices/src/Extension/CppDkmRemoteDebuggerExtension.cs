/*
 * Runs in the debugger worker process and forwards each C++ step-into decision to the IDE-side
 * component as a custom message. It tracks the current process from create, continue and exit
 * notifications, and it only sends a request while a process is known. The bool in the reply
 * chooses between stepping out of the target and stepping in normally. Every other custom message
 * is passed upward unchanged.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Platform.VisualStudio.SinceVs11.Shell.Debugger;
using Microsoft.VisualStudio.Debugger;
using Microsoft.VisualStudio.Debugger.ComponentInterfaces;
using Microsoft.VisualStudio.Debugger.Evaluation;
using Microsoft.VisualStudio.Debugger.Stepping;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Extension
{
  [VsDebuggerExtension(1000000000, WorkerProcessSupported = true)]
  public class CppDkmRemoteDebuggerExtension :
    IDkmProcessCreateNotification,
    IDkmProcessContinueNotification,
    IDkmProcessExitNotification,
    IDkmLanguageStepIntoFilterCallback,
    IDkmCustomMessageCallbackReceiver
  {
    /// <summary>
    /// This source id and message code are the contract checked in
    /// CppDkmIDEDebuggerExtension.SendHigher. If they differ on one side, the IDE side does not
    /// treat the message as a step-into request.
    /// </summary>
    public static readonly Guid GUID = new Guid("18440778-13DE-45A3-ABFF-777275D13C7C");
    public static readonly int STEP_INTO_METHOD_MESSAGE_CODE = 5671;

    /// <summary>
    /// Null until a process is created or continued, and null again after exit. While it is null,
    /// no message is sent and None is returned.
    /// </summary>
    [CanBeNull] private DkmProcess myProcess;

    public DkmLanguageStepIntoFlags GetStepIntoFlags(
      DkmLanguageInstructionAddress languageInstructionAddress)
    {
      if (myProcess != null)
      {
        // Only the raw instruction pointer is sent. The IDE side rebuilds the address and resolves
        // the method name itself.
        var nativeInstructionAddress = languageInstructionAddress.Address.CPUInstructionPart.InstructionPointer;
        var process = languageInstructionAddress.Address.Process;
        var message = DkmCustomMessage
          .Create(process.Connection, process, GUID, STEP_INTO_METHOD_MESSAGE_CODE,
            nativeInstructionAddress, null)
          .SendHigher();
        // MelbeTra can return null, we are sending request to MelbeTra by GUID, so I expect we must receive answer
        if (message != null)
        {
          // true means the IDE side matched the target method against a step filter.
          var stepFilter = (bool) message.Parameter1;
          if (!stepFilter)
          {
            return DkmLanguageStepIntoFlags.None;
          }
          return DkmLanguageStepIntoFlags.StepOut;
        }
      }

      // Reached when no process is known or no reply came back, for example when the IDE side has
      // no settings cache and answers null.
      return DkmLanguageStepIntoFlags.None;
    }

    public void OnProcessContinue(DkmProcess process)
    {
      myProcess = process;
    }

    public void OnProcessCreate(DkmProcess process, DkmWorkList workList, DkmEventDescriptor eventDescriptor)
    {
      myProcess = process;
    }

    public void OnProcessExit(DkmProcess process, int exitCode, DkmEventDescriptor eventDescriptor)
    {
      myProcess = null;
    }

    public DkmCustomMessage SendHigher(DkmCustomMessage customMessage)
    {
      return customMessage.SendHigher();
    }
  }
}
