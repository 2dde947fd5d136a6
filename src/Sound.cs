using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The setting is stored as "ON" or "OFF" in the option save data. SetSound treats any value other
/// than "ON" as off.
/// </summary>
public class Sound : MonoBehaviour {

    //매니저 연결
    public GameManager GM;

	//탑 메뉴 빼기
	public AudioMixer mixer;
	
	public Sprite OnSoundIcon;
	public Sprite OffSoundIcon;

    //텍스트 스트링으로 불러오기
	public Image CurrentSoundIcon;
	public Text CurrentSoundText;
	

	//탑메뉴 SoundBtn
	public void SoundSwap(){
		//사운드가 아닐때.
		if (GM.SDB.dicOptionSaveData [GM.SKV.OptionKey].Sound == "ON")
        {
			OffSound ();
		} 
		else 
		{
			OnSound ();
		}
	}
	
	//ON버튼 누를 때,
	public void OnSound()
	{
		GM.SDB.dicOptionSaveData[GM.SKV.OptionKey].Sound = "ON";
		// Saved immediately, so the choice persists across restarts.
		GM.SDB.saveDataSerialize();
		SetSound ();
	}
	
	//OFF버튼 누를 때,
	public void OffSound()
        {
		GM.SDB.dicOptionSaveData[GM.SKV.OptionKey].Sound = "OFF";
		GM.SDB.saveDataSerialize();
		SetSound ();
	}
	
	//로딩할때 사운드 적용
	public void SetSound()
	{
		if (GM.SDB.dicOptionSaveData [GM.SKV.OptionKey].Sound == "ON") 
		{
			// Needs an exposed mixer parameter named "Master". 0 dB is full level, and −80 dB is
			// the mixer's floor, which is silent.
			mixer.SetFloat("Master", 0);
			
		//탑 메뉴 사운드 생성 여부
			if (CurrentSoundIcon != null) {CurrentSoundIcon.sprite = OnSoundIcon;}
			if (CurrentSoundText != null) {CurrentSoundText.text = GM.GetStringData(GM.SKV.MS_SoundOn);}
			

		
			
		}
		else{
			mixer.SetFloat("Master", -80);
			
			//탑 메뉴 사운드 생성 여부
			if (CurrentSoundIcon != null) {CurrentSoundIcon.sprite = OffSoundIcon;}
			if (CurrentSoundText != null) {CurrentSoundText.text = GM.GetStringData(GM.SKV.MS_SoundOff);}
			

		}
	}

	// Use this for initialization
	void Start () {	
	}
	
}
