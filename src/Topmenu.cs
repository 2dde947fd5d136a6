/*
 * When enabled, reads the player save entry for the diamond count and IQ level. The IQ level is
 * mapped through the stage data's IQ list to a string key, which is shown as the localized name.
 * Then the sound icon is refreshed.
 */
using UnityEngine.UI;
using UnityEngine;

public class Topmenu : MonoBehaviour {

    //사운드 추가
    public Sound SD;

	public Text IQnameText;
	public Text DiamondText;

	public Button BackPageBttn;
	public Button ChargeDiamondBttn;
	public Button HelpBttn;

    public GameManager GM;


    //탑 메뉴 IQ레벨과 다이아몬드 개수 표시
    public void SetTopMenu()
    {
        int intDiamond = GM.SDB.dicPlayerSaveData[GM.SKV.PlayerKey].Diamond;

		string curIQLevel = GM.SDB.dicPlayerSaveData[GM.SKV.PlayerKey].IQLevel;

		IQnameText.text = GM.GetStringData(GM.XB.dicIQList [curIQLevel].IQStringID);
        DiamondText.text = intDiamond.ToString();

        //사운드 아이콘 세팅
        SD.SetSound();
    }

    //활성화
    void OnEnable()
        {
        SetTopMenu ();        

    }


}
