/*
 * Locates the dotnet host executable this tool runs under and launches it with the given
 * arguments. The path is found once, at construction: first from the current process's main
 * module, otherwise from its parent's. Construction throws when neither is the dotnet host.
 */
using System;
using System.Diagnostics;
using System.IO;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;

namespace JetBrains.dotCover.DotnetDotCover
{
    internal class DotnetExeHelper
    {
        public DotnetExeHelper()
        {
            ExecutablePath = FindDotNetExe();
        }

        public FileSystemPath ExecutablePath { get; }

        public int Invoke(string arguments)
        {
            // UseShellExecute is off and no stream is redirected, so the child shares this
            // console. The call blocks until the child exits and returns its exit code.
            using (var process = new Process {StartInfo = new ProcessStartInfo(ExecutablePath.FullPath) {UseShellExecute = false, Arguments = arguments}})
            {
                process.Start();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private static FileSystemPath FindDotNetExe()
        {
            // We can come in two flavours:
            // 1) dotnet.exe path/to/DotCover.DotnetDotCover.dll arg1 arg2
            // 2) path/to/DotCover.DotnetDotCover.exe arg1 arg2
            var currentProcess = Process.GetCurrentProcess();
            var fromModule = GetDotnetExeFromModule(currentProcess.MainModule);
            if (fromModule.HasValue)
            {
                return fromModule.Value;
            }

            // A missing parent yields a null module, which GetDotnetExeFromModule treats as no
            // match.
            var parent = ProcessUtil.GetParent(currentProcess);
            fromModule = GetDotnetExeFromModule(parent?.MainModule);
            if (fromModule.HasValue)
            {
                return fromModule.Value;
            }

            throw new Exception("This application is only expected to run under dotnet.exe");
        }

        private static Maybe<FileSystemPath> GetDotnetExeFromModule(ProcessModule mainModule)
        {
            if (mainModule == null)
            {
                return Maybe<FileSystemPath>.None;
            }
            
            var executableName = Path.GetFileName(mainModule.FileName);

            // Matches the file name only, ignoring case; a runtime host with any other name is not
            // recognised. It is dotnet.exe on Windows and dotnet elsewhere.
            var dotnetExeName = Path.DirectorySeparatorChar == '\\' ? "dotnet.exe" : "dotnet";
            if (!executableName.Equals(dotnetExeName, StringComparison.OrdinalIgnoreCase))
            {
                return Maybe<FileSystemPath>.None;
            }

            // Returns the full module path, not just the matched file name.
            return new Maybe<FileSystemPath>(FileSystemPath.Parse(mainModule.FileName));
        }
    }
}
