/*
 * Fills the notice title and text with localized strings once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notice : MonoBehaviour {
    public GameManager GM;

    public Text NoticeTitleText;
    public Text NoticeDescText;
    
    void Start () {
        NoticeTitleText.text = GM.GetStringData(GM.SKV.MS_NoticeTitle);
        NoticeDescText.text = GM.GetStringData(GM.SKV.MS_NoticeDesc);
    }	
  
}
