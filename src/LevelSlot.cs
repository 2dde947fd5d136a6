/*
 * Binds a slot to a level ID, shows its localized name if a label is set, and LevelStart makes
 * that level current.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSlot : MonoBehaviour {
    
    public Text levelNameText;
    public GameManager GM;

    string lvID;
    string nameText;

    public void SetSlotID(string str)
    {
        lvID = str;
        if(levelNameText != null)
        {
            nameText = GM.GetStringData(GM.XB.dicStageList[lvID].LevelNameID);
            levelNameText.text = nameText;
        }
    }

    public void LevelStart()
    {
        GM.SetLevel(lvID);
    }
}
