/*
 * Declares LogEntryType, whose five levels take the values ERROR = 0 through TRACE = 4 in
 * declaration order.
 */
namespace JetBrains.Rider.Model.Loggers
{
	public enum LogEntryType
	{
		ERROR,
		WARN,
		INFO,
		VERBOSE,
		TRACE
	}
}
