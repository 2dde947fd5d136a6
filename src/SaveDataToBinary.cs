using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class StageSaveData
{
    public string LevelID;
    public string LevelState;
    public bool IsSolution;
}

[System.Serializable]
public class PlayerSaveData
{
    public string PlayerID;
    public string PlayerLevel;
    public string UserName;
    public string IQLevel;
    public int TotalIQPoint;
    public int Diamond;
    public bool FacebookLogin;
}

[System.Serializable]
public class OptionSaveData
{
    public string PlayerID;
    public string Language;
    public string Sound;
}
