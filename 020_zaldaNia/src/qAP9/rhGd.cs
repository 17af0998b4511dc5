using System;

namespace qAP9
{
    /// <summary>
    /// Class for reporting invalid input data. 
    /// </summary>
    [Serializable]
    public class rhGd : ArgumentException
    {
	    /// <param name="msg">The message.</param>
	    public rhGd([CanBeNull] string msg)
		    : base(msg)
	    {
	    }

    }

}
