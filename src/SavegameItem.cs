/// <summary>
/// Pairs a string ID with an untyped value; ParseJson rebuilds it from "ID" and "Value" keys.
/// </summary>
public class SavegameItem
{
	public string ID;
	public object Value;
	
	public SavegameItem(string theID, object theValue)
	{
		ID = theID;
		Value = theValue;
	}
}
