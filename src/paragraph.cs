using System;

namespace cyberio
{
	/// <summary>
	/// One help entry: the topic it belongs to, its number, and its text as
	/// "&lt;faqq&gt;question&lt;br /&gt;&lt;faqa&gt;answer".
	/// </summary>
	[Serializable]
	public class paragraph
	{
		public int dataID;
		public int paragraphID;
		public string paragraphText;
	}
}
