/*
 * On Start, sets the play button label from the string table, applies the saved sound setting,
 * then fires the fade-out trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartPage : MonoBehaviour {

	public Text StartButton;
    public Text SoundButton;
	public Animator FadeinoutObj;

    public GameManager GM;
    public Sound SD;

	public void InitLoad()
	{
        //버튼 텍스트 출력
        StartButton.text = GM.GetStringData(GM.SKV.MS_Play);
        
        SD.SetSound();
	}

	// Use this for initialization
	void Start () {
		InitLoad ();
		FadeinoutObj.SetTrigger("OnFadeOut");
	}
}
