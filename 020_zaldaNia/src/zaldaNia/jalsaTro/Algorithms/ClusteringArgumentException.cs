namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// Exception raised if an argument is not valid.
	/// </summary>
	[System.Serializable]
	public class ClusteringArgumentException : System.ArgumentException
	{
		/// <summary>
		/// See base class.
		/// </summary>
		public ClusteringArgumentException(string msg) : base(msg)
		{
		}
	}
}
