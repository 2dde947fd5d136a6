/*
 * Keeps the state the pages share: the current and next level IDs, localized text lookup and the
 * diamond balance. Level and string data come from XB, and the player's level, diamonds and
 * language come from SDB's save dictionaries, which must be filled before Start runs. Each diamond
 * change is written to disk at once through SDB.saveDataSerialize. On Android, Update handles a
 * two-press Escape quit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    public XMLtoBinary XB;
	public SaveDataToBinary SDB;
    public StringKeyValue SKV = new StringKeyValue();

    public GameObject QuitMsgPopup;
    public Text QuitMsgText;
    public string current_Level; 
    public string next_Level; 

    public string GetStringData(string str)
    {
        // Looks the key up in the language stored in the option save data. If that language
        // matches neither the Korean nor the English key, the key itself is returned unchanged.
        if (SDB.dicOptionSaveData[SKV.OptionKey].Language == SKV.LangKRKey)
        {
            str = XB.dicStringList[str].Korean;
        }
        if (SDB.dicOptionSaveData[SKV.OptionKey].Language == SKV.LangENKey)
        {
            str = XB.dicStringList[str].English;
        }
        return str;
    }
    
    public void SetLevel(string str)
    {
        current_Level = str;
        // For an unknown level ID only current_Level changes, and next_Level keeps its previous
        // value.
        if (XB.dicStageList.ContainsKey(current_Level))
        {
            next_Level = XB.dicStageList[current_Level].NextLevelID;
        }
        else
        {
            Debug.Log("Not exsit Game Data LevelId : " + current_Level);
        }
    }
    
    public bool AddDiamond(string dType, int iDia)
    {
        int iDiamond = 0;
        bool blnResult = false;

        // Charge, AdBonus and ShareOnFacebook all add iDia to the stored balance and save. Any
        // other type changes nothing and returns false.
        switch (dType)
        {
            case "Charge" :
                iDiamond = SDB.dicPlayerSaveData[SKV.PlayerKey].Diamond;
                iDiamond += iDia;
                SDB.dicPlayerSaveData[SKV.PlayerKey].Diamond = iDiamond;
                SDB.saveDataSerialize();
                blnResult = true;
                break;
            case "AdBonus":
                iDiamond = SDB.dicPlayerSaveData[SKV.PlayerKey].Diamond;
                iDiamond += iDia;
                SDB.dicPlayerSaveData[SKV.PlayerKey].Diamond = iDiamond;
                SDB.saveDataSerialize();
                blnResult = true;
                break;
            case "ShareOnFacebook" :
                iDiamond = SDB.dicPlayerSaveData[SKV.PlayerKey].Diamond;
                iDiamond += iDia;
                SDB.dicPlayerSaveData[SKV.PlayerKey].Diamond = iDiamond;
                SDB.saveDataSerialize();
                blnResult = true;
                break;
            default :
                Debug.Log("Not exsit add diamond dType : " + dType);
                blnResult = false;
                break;
        }
        return blnResult;
    }

    public bool UseDiamond(string useType, int iDia)
    {
        int iDiamond = 0;
        bool blnResult = false;

        // Solution is the only known spend. With a balance of 10 and iDia 7, the balance becomes
        // 3, is saved and true is returned. With a balance of 5, nothing changes and false is
        // returned.
        switch (useType)
        {
            case "Solution":
                iDiamond = SDB.dicPlayerSaveData[SKV.PlayerKey].Diamond;
                if (iDiamond >= iDia)
                {
                    iDiamond -= iDia;
                    SDB.dicPlayerSaveData[SKV.PlayerKey].Diamond = iDiamond;
                    SDB.saveDataSerialize();
                    blnResult = true;
                }
                else
                {
                    Debug.Log("Not enough Diamond.");
                    blnResult = false;
                }
                break;
            default:
                Debug.Log("Not exsit use diamond useType : " + useType);
                blnResult = false;
                break;
        }
        return blnResult;
    }

    // Use this for initialization
    void Start () {
        // Needs the save dictionaries already loaded, which SaveDataToBinary does in Awake.
        current_Level = SDB.dicPlayerSaveData[SKV.PlayerKey].PlayerLevel;
        SetLevel(current_Level);
	}

    IEnumerator QuitKeyCheck()
    {
        yield return new WaitForSeconds(3);
        QuitMsgPopup.SetActive(false);
    }

    // Update is called once per frame
    void Update () {
        
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The first Escape only shows the popup. A second press before QuitKeyCheck hides
                // it three seconds later quits the app.
                if (QuitMsgPopup.activeSelf == false)
                {
                    QuitMsgPopup.SetActive(true);
                    QuitMsgText.text = GetStringData(SKV.MS_QuitMsg);
                    StartCoroutine("QuitKeyCheck");
                }
                else
                {     
                    Application.Quit();
                }
            }
        }
    }
}
