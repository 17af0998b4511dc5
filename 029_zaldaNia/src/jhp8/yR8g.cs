/*
 * A byte-backed enum of item scopes, numbered implicitly: All 0, Node 1, Edge 2, Graph 3, Port 4
 * and Graphml 5.
 */
using System.Reflection;

namespace jhp8
{
	[Obfuscation(Exclude = false, StripAfterObfuscation = false)]
	public enum yR8g : byte
	{
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		All,
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		Node,
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		Edge,
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		Graph,
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		Port,
		/// <summary>
		/// Being last, this member has the value 5, and reordering the members would change the
		/// stored bytes.
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		Graphml
	}
}
