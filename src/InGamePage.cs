/*
 * Runs the play screen for one level: a door-lock keypad, a main code image and two clue images,
 * shown one at a time across four pages. LoadLevel takes the level ID from GameManager, reads its
 * password and fills every panel with sprites and localized text. Keypad buttons call
 * InputPassword and EraserPassword, and ConfirmResult compares the input with the password. On a
 * match or a paid solution, SetLevelState marks the level cleared, unlocks the next one and saves.
 * OnEnable reloads the level each time the page is shown and schedules the reward-ad check.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class InGamePage : MonoBehaviour {

    public GameManager GM;

    public Button NextButtn;
    public Button PrevButtn;
    public Animator DoorLockAnim;
    public Animator MainCodeAnim;
    public Animator Clue1stAnim;
    public Animator Clue2ndAnim;
    public GameObject PosSortLeft;
    public GameObject PosSortCenter;
    public GameObject PosSortRight;
    public Text DoorLockSysText01;
    public Text DoorLockSysText02;
    public Text DoorInputText;
    public Text PasswordText;
    public Button SolutionBttn;
    public Button OpenButtn;
    public Text SolutionText;
    public Text OpenText;
    public Text MainCodeText;
    public Image MainCodeIMG;
    public Text Clue1stText;
    public Image Clue1stIMG;
    public Text Clue2ndText;
    public Image Clue2ndIMG;
    public GameObject ResultPage;
    public GameObject SolutionPage;
    public GameObject ChargeDiaPage;

    public Text bnLevelNameText;
    public Text bnDoorLockText;
    public Text bnMainCodeText;
    public Text bnClue1stText;
    public Text bnClue2ndText;
    public GameObject UserMarkDL;
    public GameObject UserMarkMC;
    public GameObject UserMark1stC;
    public GameObject UserMark2ndC;
    public AudioSource ErrorSound;

    /// <summary>
    /// Shown only while the rewardAds placement reports ready; CheckADSsam toggles it.
    /// </summary>
    public GameObject ADSsam;
    
    string lvID;
    string passNum;     // Level Password
    string inputPassNum; // Player Input Passwords

    int prePosition;
    /// <summary>
    /// Page index from 1 to 4, matching the cases in SetMainPage; each enable resets it to 1.
    /// </summary>
    int currentPosition = 1;
    
    void CheckADSsam()
    {
        Debug.Log("Now ... AD Checking..");

        if(Advertisement.IsReady("rewardAds"))
        {
            ADSsam.SetActive(true);
        }
        else
        {
            ADSsam.SetActive(false);
            Debug.Log("Not yet preparing AD...");
        }

    }

    /// <summary>
    /// Fills the keypad panel. It appends one "?" per password character onto PasswordText, so
    /// PasswordText must already be empty, as LoadLevel makes it. A password of "1234" shows
    /// "????".
    /// </summary>
    void SetDoorLock()
    {
        DoorLockSysText01.text = "CODE BREAKER";
        DoorLockSysText02.text = "Security System";

        DoorInputText.text = GM.GetStringData(GM.SKV.MS_DoorLock) + " : Input Password.";


        SolutionText.text = GM.GetStringData(GM.SKV.MS_Solution);
        OpenText.text = GM.GetStringData(GM.SKV.MS_Open);

        PasswordText.color = Color.white;
        foreach (char chrNum in passNum)
        {
            PasswordText.text += "?";
        }
    }

    void SetMainCode()
    {
        Debug.Log(GM.XB.dicStageList[lvID].MainCodeID);
        // The sprite is loaded by the stage's MainCodeID from a MainCode folder under Resources.
        Sprite loadedMainCode = Resources.Load<Sprite>("MainCode/"+GM.XB.dicStageList[lvID].MainCodeID);
        MainCodeIMG.sprite = loadedMainCode;

        MainCodeText.text = GM.GetStringData(GM.SKV.MS_MainCode);
    }

    void Set1StClue()
    {
        Clue1stIMG.sprite = Resources.Load<Sprite>("Clue1st/" + GM.XB.dicStageList[lvID].Clue01ID);
        Clue1stText.text = GM.GetStringData(GM.SKV.MS_1stClue);
    }

    void Set2ndClue()
    {
        Clue2ndIMG.sprite = Resources.Load<Sprite>("Clue2nd/" + GM.XB.dicStageList[lvID].Clue02ID);
        Clue2ndText.text = GM.GetStringData(GM.SKV.MS_2stClue);
    }

    void SetBottomNav()
    {
        bnLevelNameText.text = GM.GetStringData(GM.XB.dicStageList[lvID].LevelNameID);
        bnDoorLockText.text = GM.GetStringData(GM.SKV.MS_DoorLock);
        bnMainCodeText.text = GM.GetStringData(GM.SKV.MS_MainCode);
        bnClue1stText.text = GM.GetStringData(GM.SKV.MS_1stClue);
        bnClue2ndText.text = GM.GetStringData(GM.SKV.MS_2stClue);
    }

    /// <summary>
    /// Reads the level from GM.current_Level, so SetLevel or GoNextLevel must set it first. The
    /// input and the displayed text are cleared before SetDoorLock adds the placeholders.
    /// </summary>
    public void LoadLevel()
    {
        lvID = GM.current_Level;
        inputPassNum = "";
        PasswordText.text = "";

        // An unknown level gets an empty password, so no digits can be entered. The later Set
        // calls still index dicStageList with this ID.
        if (GM.XB.dicStageList.ContainsKey(lvID))
        {
            passNum = GM.XB.dicStageList[lvID].Password;
        }
        else
        {
            passNum = "";
        }

        SetDoorLock();
        SetMainCode();
        Set1StClue();
        Set2ndClue();
        SetBottomNav();
    }
    
    /// <summary>
    /// Input stops at the password length. With a 4-digit password, a fifth press is only logged.
    /// The check runs before appending, so a multi-character str can push past the limit.
    /// </summary>
    public void InputPassword(string str)
    {
        PasswordText.color = Color.white;

        if (inputPassNum.Length < passNum.Length)
        {
            inputPassNum += str;
            PasswordText.text = inputPassNum;
        }
        else
        {
            Debug.Log("Over input number digit.");
        }
    }
    
    public void EraserPassword()
    {
        if (inputPassNum.Length > 0)
        {
            inputPassNum = inputPassNum.Remove(inputPassNum.Length - 1);
        }

        // When nothing is left, the "?" placeholders come back, one per password character.
        if (inputPassNum.Length <= 0)
        {
            inputPassNum = "";
            PasswordText.color = Color.white;
            PasswordText.text = "";

            foreach (char chrNum in passNum)
            {
                PasswordText.text += "?";
            }
        }
        else
        {
            PasswordText.text = inputPassNum;
        }
    }

    /// <summary>
    /// Marks strKey cleared and unlocks its next level only if that level is still locked, so a
    /// cleared next level keeps its state. The save is written afterwards in every case.
    /// </summary>
    void SetLevelState(string strKey)
    {
        if (GM.SDB.dicStageSaveData.ContainsKey(strKey))
        {
            GM.SDB.dicStageSaveData[strKey].LevelState = GM.SKV.LevelStateClear;
        }

        // dicStageList must contain strKey, or this lookup throws.
        if (GM.SDB.dicStageSaveData.ContainsKey(GM.XB.dicStageList[strKey].NextLevelID))
        {
            if(GM.SDB.dicStageSaveData[GM.XB.dicStageList[strKey].NextLevelID].LevelState == GM.SKV.LevelStateLock)
            {
                GM.SDB.dicStageSaveData[GM.XB.dicStageList[strKey].NextLevelID].LevelState = GM.SKV.LevelStatePlaying;
            }
        }
        GM.SDB.saveDataSerialize();
    }

    public void ConfirmResult()
    {
        // Needs an exact, full-length string match.
        if (passNum == inputPassNum)
        {
           SetLevelState(GM.current_Level);
           ResultPage.SetActive(true);
        }
        else
        {
            // The error message replaces the digits in PasswordText, and the input is cleared, so
            // the next key press starts a fresh entry.
            PasswordText.text = "<color=#0081F1FF>잘못된 비밀번호 입니다!</Color>";
            ErrorSound.Play();
            inputPassNum = "";
        }
    }

    public void SetMainPageNext()
    {
        // Clamps at page 4; prePosition records the page before each move.
        if(currentPosition >= 4)
        {
            currentPosition = 4;
        }
        else
        {
            prePosition = currentPosition;
            currentPosition++;
        }

        SetMainPage(currentPosition);
    }

    public void SetMainPagePrev()
    {
        // Clamps at 0. Page 1 disables PrevButtn, so the buttons do not reach 0.
        if (currentPosition <= 0)
        {
            currentPosition = 0;
        }
        else
        {
            prePosition = currentPosition;
            currentPosition--;
        }

        SetMainPage(currentPosition);
    }

    /// <summary>
    /// For each page, the method sets which nav buttons work, shows one user mark, and passes the
    /// page number to all four animators. It then reparents the panels so that the current one sits
    /// under PosSortCenter, earlier ones under PosSortLeft and later ones under PosSortRight.
    /// </summary>
    void SetMainPage(int i)
    {
        switch (i)
        {
            case 1:
                NextButtn.interactable = true;
                PrevButtn.interactable = false;

                UserMarkDL.SetActive(true);
                UserMarkMC.SetActive(false);
                UserMark1stC.SetActive(false);
                UserMark2ndC.SetActive(false);
                
                DoorLockAnim.SetInteger("DoorLockPageNum", 1);
                MainCodeAnim.SetInteger("MainCodePageNum", 1);
                Clue1stAnim.SetInteger("Clue1stPageNum", 1);
                Clue2ndAnim.SetInteger("Clue2ndPageNum", 1);

                // worldPositionStays is false, so each panel keeps its local layout and takes its
                // place from the new parent anchor.
                DoorLockAnim.gameObject.transform.SetParent(PosSortCenter.transform, false);
                Clue2ndAnim.gameObject.transform.SetParent(PosSortRight.transform, false);
                Clue1stAnim.gameObject.transform.SetParent(PosSortRight.transform, false);
                MainCodeAnim.gameObject.transform.SetParent(PosSortRight.transform, false);
                break;

            case 2:
                NextButtn.interactable = true;
                PrevButtn.interactable = true;

                UserMarkDL.SetActive(false);
                UserMarkMC.SetActive(true);
                UserMark1stC.SetActive(false);
                UserMark2ndC.SetActive(false);

                DoorLockAnim.SetInteger("DoorLockPageNum", 2);
                MainCodeAnim.SetInteger("MainCodePageNum", 2);
                Clue1stAnim.SetInteger("Clue1stPageNum", 2);
                Clue2ndAnim.SetInteger("Clue2ndPageNum", 2);

                DoorLockAnim.gameObject.transform.SetParent(PosSortLeft.transform, false);
                Clue2ndAnim.gameObject.transform.SetParent(PosSortRight.transform, false);
                Clue1stAnim.gameObject.transform.SetParent(PosSortRight.transform, false);
                MainCodeAnim.gameObject.transform.SetParent(PosSortCenter.transform, false);
                break;

            case 3:
                NextButtn.interactable = true;
                PrevButtn.interactable = true;

                UserMarkDL.SetActive(false);
                UserMarkMC.SetActive(false);
                UserMark1stC.SetActive(true);
                UserMark2ndC.SetActive(false);

                DoorLockAnim.SetInteger("DoorLockPageNum", 3);
                MainCodeAnim.SetInteger("MainCodePageNum", 3);
                Clue1stAnim.SetInteger("Clue1stPageNum", 3);
                Clue2ndAnim.SetInteger("Clue2ndPageNum", 3);

                DoorLockAnim.gameObject.transform.SetParent(PosSortLeft.transform, false);
                MainCodeAnim.gameObject.transform.SetParent(PosSortLeft.transform, false);
                Clue1stAnim.gameObject.transform.SetParent(PosSortCenter.transform, false);
                Clue2ndAnim.gameObject.transform.SetParent(PosSortRight.transform, false);
                break;

            case 4:
                NextButtn.interactable = false;
                PrevButtn.interactable = true;

                UserMarkDL.SetActive(false);
                UserMarkMC.SetActive(false);
                UserMark1stC.SetActive(false);
                UserMark2ndC.SetActive(true);

                DoorLockAnim.SetInteger("DoorLockPageNum", 4);
                MainCodeAnim.SetInteger("MainCodePageNum", 4);
                Clue1stAnim.SetInteger("Clue1stPageNum", 4);
                Clue2ndAnim.SetInteger("Clue2ndPageNum", 4);

                DoorLockAnim.gameObject.transform.SetParent(PosSortLeft.transform, false);
                MainCodeAnim.gameObject.transform.SetParent(PosSortLeft.transform, false);
                Clue1stAnim.gameObject.transform.SetParent(PosSortLeft.transform, false);
                Clue2ndAnim.gameObject.transform.SetParent(PosSortCenter.transform, false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A solution costs 7 diamonds. Paying clears the level as a correct password would, then swaps
    /// this page for the solution page. If the balance is too low, the charge page opens instead.
    /// </summary>
    public void GoSolution()
    {
        if(GM.UseDiamond("Solution", 7))
        {
            SetLevelState(GM.current_Level);
            SolutionPage.SetActive(true);
            this.gameObject.SetActive(false);
        }
        else
        {
            ChargeDiaPage.SetActive(true);
        }
    }

    void OnEnable()
    {
        // The level is reloaded and the view reset to the door-lock page on every enable.
        LoadLevel();
        currentPosition = 1;
        SetMainPage(currentPosition);

        // Starts checking ads after 30 seconds, then every 90. The IsInvoking guard keeps a second
        // repeat from being scheduled while one is pending.
        if (!IsInvoking("CheckADSsam"))
        {
            Debug.Log("first Playing checkadSSam... and repeating...");
            InvokeRepeating("CheckADSsam", 30f, 90f);
        }
        else
        {
            Debug.Log("Alredy Playing checkadSSam...");
        }
    }
    
}
