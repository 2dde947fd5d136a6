using UnityEngine;

[System.Serializable]
public class StageList
{
	
	public string LevelID;
	
	public string NextLevelID;
	
	public string LevelNameID;
	
	public string MainCodeID;
	
	public string Clue01ID;
	
	public string Clue02ID;

	public string Solution01ID;

	public string Solution02ID;

	public string Solution03ID;

	public string Password;
       
    public int PlusIQ;
		   
}
