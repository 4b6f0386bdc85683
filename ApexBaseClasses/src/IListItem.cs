namespace ApexBaseClasses
{
	/// <summary>
	/// One entry of a selection list: the text shown and the ID behind it.
	/// </summary>
	public interface IListItem
	{
		int Key { get; }
		string Text { get; set; }
	}
}
