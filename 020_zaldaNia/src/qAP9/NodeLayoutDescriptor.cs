namespace qAP9
{
    /// <summary>
    /// Holds a vertical and a horizontal alignment value, each in the interval from 0 to 1.
    /// </summary>
    public class NodeLayoutDescriptor
    {
    	/// <summary>
    	/// Stores the vertical alignment.
    	/// </summary>
    	private double verticalAlignment = 0.5;
    
        public virtual double BjZK{
    		get{ return verticalAlignment; }
    		set
    		{
    			if (value < 0 || value > 1)
    			{
    				throw new System.ArgumentException("Vertical alignment must be in [0,1]");
    			}
    			verticalAlignment = value;
    		}
        }
    	/// <summary>
    	/// Stores the horizontal alignment.
    	/// </summary>
    	private double horizontalAlignment = 0.5;
    
        public virtual double HjQQ{
    		get{ return horizontalAlignment; }
    		set
    		{
    			if (value < 0 || value > 1)
    			{
    				throw new System.ArgumentException("Horizontal alignment must be in [0,1]");
    			}
    			horizontalAlignment = value;
    		}
        }
        [NotNull]
        public virtual NodeLayoutDescriptor YjbH()
        {
    		return new NodeLayoutDescriptor()
    		{
    			BjZK = BjZK,
    			HjQQ = HjQQ
    		};
        }
    }
}
