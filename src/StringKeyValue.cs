/*
 * Holds the fixed keys the game passes to GM.GetStringData for UI text. It also holds the keys of
 * the save dictionaries, the language names, the level state strings, the app-link keys and the
 * shop item keys. Most values repeat their field name, but the groups commented below differ.
 */
using UnityEngine;

public class StringKeyValue {
		
	//String Table
	public string MS_Play = "MS_Play";
	public string MS_SoundOn = "MS_SoundOn";
	public string MS_SoundOff = "MS_SoundOff";
	public string MS_ComepleteLevels = "MS_ComepleteLevels";
	
	public string MS_Solution = "MS_Solution";
	public string MS_Open = "MS_Open";
	public string MS_DoorLock = "MS_DoorLock";
	public string MS_MainCode = "MS_MainCode";
	public string MS_1stClue = "MS_1stClue";
	public string MS_2stClue = "MS_2stClue";
	
	public string MS_Result = "MS_Result";
	public string MS_D_Clear = "MS_D_Clear";
	public string MS_D_Result01 = "MS_D_Result01";
	public string MS_D_Result02 = "MS_D_Result02";
    public string MS_D_Result03 = "MS_D_Result03";
    public string MS_IQPlus = "MS_IQPlus";
    public string MS_ShareFacebook = "MS_ShareFacebook";
    public string MS_ShareTwitter = "MS_ShareTwitter";
    public string MS_ShareGoogleplus = "MS_ShareGoogleplus";

    public string MS_NextLevel = "MS_NextLevel";
    public string MS_ShopName = "MS_ShopName";
    public string MS_ADBonusOK = "MS_ADBonusOK";
	public string MS_Confirm = "MS_Confirm";
	public string MS_Password = "MS_Password";

    public string MS_QuitMsg = "MS_QuitMsg";
	public string ADBonusName = "ADBonusName";
	public string ADBonusDesc = "ADBonusDesc";
    public string MS_AllStageClear = "MS_AllStageClear";
    public string MS_NoticeTitle = "MS_NoticeTitle";
    public string MS_NoticeDesc = "MS_NoticeDesc";

	/// <summary>
	/// PlayerKey indexes dicPlayerSaveData in Topmenu, and OptionKey indexes dicOptionSaveData in
	/// Sound.
	/// </summary>
	public string PlayerKey = "PLAYER";
	public string OptionKey = "OPTION";
	public string LangKRKey = "Korean";
	public string LangENKey = "English";

	/// <summary>
	/// These values equal the state literals that SelectPage switches on. SelectPage compares
	/// literals rather than these fields, so editing a value here does not change what it matches.
	/// </summary>
	public string LevelStatePlaying = "Playing";
	public string LevelStateClear = "Clear";
	public string LevelStateLock = "Lock";
	public string LevelStateComming = "CommingSoon";

    public string MS_FaceBookLogin = "MS_FaceBookLogin";
    public string MS_NotConnected = "MS_NotConnected";
    public string MS_Connected = "MS_Connected";

    //App Link
    public string applinkTitle = "AppLinkTitle";
    public string applinkCaption = "AppLinkCaption";
    public string applinkDesc = "AppLlinkDescrtion";
    public string applinkUrl = "AppLinkUrl";
    public string applinkImgUrl = "AppLinkImgUrl";

    /// <summary>
    /// These carry MS_ and IS_ prefixed values that differ from their field names.
    /// </summary>
    public string popUpShareMsg = "MS_ShareSuccessDesc";
    public string diaSmallPack = "IS_SmallPack";
    public string diaMideumPack = "IS_MediumPack";
    public string diaLargePack = "IS_LargePack";
}				
