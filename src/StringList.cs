using UnityEngine;

[System.Serializable]
public class StringList
{
	
	public string StringID;
	
	public string Korean;
	
	public string English;
}
