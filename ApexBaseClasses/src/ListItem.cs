/*
 * A mutable text and integer key pair implementing IListItem; the parameterless constructor leaves
 * Text null and Key zero until they are set.
 */
namespace ApexBaseClasses
{
	public class ListItem : IListItem
	{
		#region Instance Data
		private int m_iKey;
		private string m_tText;
		#endregion
		#region Methods
		public ListItem()
		{
		}
		public ListItem(string text, int key)
		{
			m_tText = text;
			m_iKey = key;
		}
		#endregion
		#region Properties
		public int Key
		{
			get { return m_iKey; }
			set { m_iKey = value; }
		}
		public string Text
		{
			get { return m_tText; }
			set { m_tText = value; }
		}
		#endregion
	}
}
