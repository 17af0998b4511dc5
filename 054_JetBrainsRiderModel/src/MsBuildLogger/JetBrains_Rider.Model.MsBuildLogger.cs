/*
 * Two enums. MsBuildExeLogEntryType repeats LogEntryType's names and order but is a distinct type,
 * so converting between them needs an explicit cast.
 */
namespace JetBrains.Rider.Model.MsBuildLogger
{
	public enum MsBuildExeEventKind
	{
		Error,
		Warning,
		Other
	}
}
namespace JetBrains.Rider.Model.MsBuildLogger
{
	public enum MsBuildExeLogEntryType
	{
		ERROR,
		WARN,
		INFO,
		VERBOSE,
		TRACE
	}
}
