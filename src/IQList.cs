using UnityEngine;

[System.Serializable]
public class IQList
{
	
	public string IQLevel;
	
	public int ReqIQPoint;
	
	public string IQStringID;
}
