// Stand-in for the platform's environment component that sets the host's logging from the keys of its command line
// (the host's start, not rebuilt: the command line is only taken).
using JetBrains.Application.Hosting;

namespace JetBrains.Application.Environment.Components
{
  public class ApplyCommandLineKeysToLogger
  {
    public ApplyCommandLineKeysToLogger(IHostCommandLine commandLine)
    {
    }
  }
}
