#pragma warning disable 164,219,108

using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms.Util{

/**
* Utility class for simple Debug Logging.
*/
public class Logger {
	/**
	* Whether or not to print out stack traces along with stack dumps.
	*/
	private const bool PrintStackTraces=false;
	/** 
  * Logging is performed only if DebugLevel >= level 
  */
	public static readonly int DebugLevel;
	private static string logFilter=null;
	/** 
	* Log the specified message to the console 
	*/
	public static void Log(int level,string msg)
	{
		// Level-based messages go to standard output; all other messages go to standard error.
		if(DebugLevel>=level){
			System.Console.Out.WriteLine(msg);
		}
	}
	public static void Log(object msg)
	{
		System.Console.Error.WriteLine(msg);
		if(msg is System.Exception){
			System.Console.Error.WriteLine(((System.Exception)msg).StackTrace);
		}
	}
	public static void Write(object msg)
	{
		System.Console.Error.Write(msg);
	}
	public static void Log(object source,object msg)
	{
		// Source-based calls need a non-null source, since its type name is read.
		if(IsSourceEnabled(source)){
			System.Console.Error.WriteLine(source.GetType().FullName+" : "+msg);
		}
	}
	public static void Log(object source,int level,object msg)
	{
		// The level is tested before the class filter.
		if(DebugLevel>=level){
			if(IsSourceEnabled(source)){
				System.Console.Error.WriteLine(source.GetType().FullName+" : "+msg);
			}
		}
	}
	public static void Write(object source,object msg)
	{
		if(IsSourceEnabled(source)){
			System.Console.Error.Write(source.GetType().FullName+" : "+msg);
		}
	}
	/**
	* Checks, if the specified class is to be logged.
	* @return true, if the log filter contains a specification
	* that applies to the specified class.
	*/
	public static bool IsSourceEnabled(object source)
	{
		string className=source.GetType().FullName;
		return IsClassEnabled(className);
	}
	/**
	* Checks, if the specified class is to be logged.
	* @return true, if the log filter contains a specification
	* that applies to the specified class.
	*/
	public static bool IsClassEnabled(string source)
	{
		// logFilter is a colon-separated list of class name prefixes, and a class is enabled when
		// its full name starts with any non-empty one. Example: "A.B:C" enables "A.B.X" and "C.Y".
		// Empty segments, as in "::C", are skipped.
		string filter=logFilter;
		/* no Log arg -> false */
		if(filter==null){
			return false;
		}
		int start=-1;
		int end=filter.IndexOf(':',start+1);
		for(;end>start;start=end,end=filter.IndexOf(':',start+1)){
			string prefix=filter.Substring(start+1,end-start-1);
			if(prefix.Length>0){
				if(source.StartsWith(prefix)){
					return true;
				}
			}
		}
		// The segment after the last colon, or the whole filter when it has no colon, is checked
		// here.
		end=filter.Length;
		if(end>start+1){
			string lastPrefix=filter.Substring(start+1,end-start-1);
			if(lastPrefix.Length>0){
				if(source.StartsWith(lastPrefix)){
					return true;
				}
			}
		}
		return false;
	}
	public static void Fatal(object source,object msg)
	{
		System.Console.Error.WriteLine(source.GetType().FullName+" : "+msg);
		// Writes the message and then throws, so Fatal never returns normally.
		throw new System.Exception(source.GetType().FullName+" : "+msg);
	}
	public static void Fatal(object msg)
	{
		System.Console.Error.WriteLine("FATAL: "+msg);
		throw new System.Exception("FATAL: "+msg);
	}
	public static void Write(int level,string output)
	{
		if(DebugLevel<level){
			return ;
		}
		System.Console.Out.Write(output);
	}
	public static void Trace(System.Exception ex)
	{
		System.Console.Error.WriteLine(ex.StackTrace);
	}
	public static void Trace()
	{
		Trace(new System.Exception());
	}
}

}

#pragma warning restore 164,219,108
