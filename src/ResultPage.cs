/*
 * Runs the level-clear screen. Each time it is enabled, SetResult shows localized result text with
 * a random message and the share button label, adds the level's IQ points to the save and writes
 * it. ShareOnSNS opens the chosen network's share page. GoNextLevel either advances GameManager to
 * the next stage and reloads InGamePage, or, at the last level, returns to the select screens.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultPage : MonoBehaviour {
    public GameManager GM;
    public InGamePage IGP;
    public GameObject LoadingPage;
    public GameObject SelectPage;
    public GameObject AllStageClerObj;

    public Text ResultText;
    public Text ResultDescText;
    public Button ShareOn;
    public Text ShareOnText;
    public string ShareOnSNSName;
    public Text NextLevelText;
    public Text IqPlusText;
    
    public void ShareOnSNS()
    {
        // The app link is escaped so it can go in the query string.
        string url = System.Uri.EscapeDataString(GM.GetStringData(GM.SKV.applinkUrl));
        if (ShareOnSNSName == "Facebook")
        {
            Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" + url);
            // Only the Facebook share grants diamonds: 7, given when the share page is opened.
            GM.AddDiamond("ShareOnFacebook", 7);
        }
        else if (ShareOnSNSName == "Twitter")
        {
            Application.OpenURL("https://twitter.com/intent/tweet?url=" + url);
        }
        else if (ShareOnSNSName == "GogglePlus")
        {
            Application.OpenURL("https://plus.google.com/share?url=" + url);
        }
        // Disables sharing until SetResult turns it back on for the next result.
        ShareOn.interactable = false;
    }

    public void GoNextLevel()
    {
        if(GM.XB.dicStageList[GM.current_Level].NextLevelID != "<none>")
        {
            if (GM.XB.dicStageList.ContainsKey(GM.XB.dicStageList[GM.current_Level].NextLevelID))
            {
                // Relies on next_Level already matching the current stage's NextLevelID, as
                // SetLevel and the next line keep it.
                GM.current_Level = GM.next_Level;
                GM.next_Level = GM.XB.dicStageList[GM.current_Level].NextLevelID;

                IGP.LoadLevel();
            }
            else
            {
                Debug.Log("Wrong NextLevelID : Not exsit id =" + GM.XB.dicStageList[GM.current_Level].NextLevelID);               
            }
        }
        else
        {
            Debug.Log("Final Level.");

            Debug.Log(GM.current_Level);
            Debug.Log(GM.next_Level);

            IGP.gameObject.SetActive(false);
            LoadingPage.SetActive(true);
            SelectPage.SetActive(true);
            AllStageClerObj.SetActive(true);
        }
    }

    void SetResult()
    {
        ResultText.text = GM.GetStringData(GM.SKV.MS_Result);

        string str = GM.GetStringData(GM.XB.dicStageList[GM.current_Level].LevelNameID) + " " + GM.GetStringData(GM.SKV.MS_D_Clear) + "\n";
        // Unity's integer Random.Range excludes the upper bound, so one of the three messages, 1
        // to 3, is picked.
        int iRandom = Random.Range(1, 4);
        if (iRandom == 1)
        {
            str += GM.GetStringData(GM.SKV.MS_D_Result01);
        }
        else if (iRandom == 2)
        {
            str += GM.GetStringData(GM.SKV.MS_D_Result02);
        }
        else if (iRandom == 3)
        {
            str += GM.GetStringData(GM.SKV.MS_D_Result03);
        }
        ResultDescText.text = str;

        string strKey1 = "Facebook";
        string strKey2 = "Twitter";
        string strKey3 = "GogglePlus";

        if (ShareOnSNSName == strKey1)
        {
            ShareOnText.text = GM.GetStringData(GM.SKV.MS_ShareFacebook) ;
        }
        else if (ShareOnSNSName == strKey2)
        {
            ShareOnText.text = GM.GetStringData(GM.SKV.MS_ShareTwitter);
        }
        else if (ShareOnSNSName == strKey3)
        {
            ShareOnText.text = GM.GetStringData(GM.SKV.MS_ShareGoogleplus);
        }
        else
        {
            ShareOnText.text = "Share On SNS";
        }
        ShareOn.interactable = true;
        
        NextLevelText.text = GM.GetStringData(GM.SKV.MS_NextLevel);

        string str2 = GM.GetStringData(GM.SKV.MS_IQPlus);
        int plusIq = GM.XB.dicStageList[GM.current_Level].PlusIQ;
        
        // Points are added on every enable of this page, not once per level.
        GM.SDB.dicPlayerSaveData[GM.SKV.PlayerKey].TotalIQPoint += plusIq;
        
        // Fills the "%d" placeholder. A PlusIQ of 3 puts "3" in its place.
        IqPlusText.text = str2.Replace("%d", plusIq.ToString());
        GM.SDB.saveDataSerialize();
    }

    void OnEnable()
    {
        SetResult();
    }
}
