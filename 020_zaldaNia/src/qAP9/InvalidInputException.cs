using System;

namespace qAP9
{
    /// <summary>
    /// Class for reporting invalid input data. 
    /// </summary>
    [Serializable]
    public class InvalidInputException : ArgumentException
    {
	    /// <param name="msg">The message.</param>
	    public InvalidInputException([CanBeNull] string msg)
		    : base(msg)
	    {
	    }

    }

}
