using UnityEngine;
using UnityEngine.UI;


public class SolutionPage : MonoBehaviour {

	public GameManager GM;
	public Text SolutionText;
    public Text CurLevelText;
    public Text CurPasswordText;
	public Image SolutionIMG;
	
	public Button PrePageButton;
	public Button NextPageButton;
	
	//로딩 페이지 불러오기
	public GameObject InGamePage;  //인 게임 로딩 인 게임 페이지에서 불러옴.
	public GameObject LoadingPage;  //로딩 페이지
	public GameObject SelectPage;  //다음 페이지 로딩
	public GameObject AllStageClerObj;  //올 스테이지 클리어
    public Text NextLevelText;

    //솔루션 이미지 로드
    Sprite SolutionIMG01;
    Sprite SolutionIMG02;
    Sprite SolutionIMG03;

	//페이지 번호
	int curPageNum;
	int tPageNum;

	void GetTotalPageNum()
	{
		int numtemp = 0;

		//솔루션 내용 반환
		if (GM.XB.dicStageList[GM.current_Level].Solution01ID != "<none>") {
            numtemp++;
        }
		if (GM.XB.dicStageList[GM.current_Level].Solution02ID != "<none>")
        {
            numtemp++;
        }
		if (GM.XB.dicStageList[GM.current_Level].Solution03ID != "<none>")
        {
            numtemp++;
        }
		
		// Resetting here makes every reopening start on the first image.
		curPageNum = 1;
		tPageNum = numtemp;
	}




	/// <summary>
	/// The button states come from curPageNum compared with 1 and tPageNum: with 2 pages, page 1
	/// disables Prev and enables Next. The page number picks which id builds the Resources path
	/// "Solution/" + id. Numbers outside 1–3 leave the current sprite in place.
	/// </summary>
	void SetSolutionPage(){

		//인터랙터블 기능 활성화 & 비활성화
		if (curPageNum <= 1){
			PrePageButton.interactable = false;
		} else {
			PrePageButton.interactable = true;	  //인터렉션 효과 보이게 하기
		}
		
		if (curPageNum >= tPageNum){
			NextPageButton.interactable = false;
		} else {
			NextPageButton.interactable = true;	  //인터렉션 효과 보이게 하기
		}

        switch (curPageNum)
        {
            case 1:

			SolutionIMG01 = Resources.Load<Sprite>("Solution/"+ GM.XB.dicStageList [GM.current_Level].Solution01ID);
			SolutionIMG.sprite = SolutionIMG01;
                break;
            case 2:

			SolutionIMG02 = Resources.Load<Sprite> ("Solution/" + GM.XB.dicStageList [GM.current_Level].Solution02ID);
			SolutionIMG.sprite = SolutionIMG02;
                break;
            case 3:
			SolutionIMG03 = Resources.Load<Sprite>("Solution/"+ GM.XB.dicStageList [GM.current_Level].Solution03ID);
			SolutionIMG.sprite = SolutionIMG03;
                break;
            default :
                break;
        }
	}
	
	public void PrePage(){
		if (curPageNum <= 1){
			curPageNum = 1;
		}else {
			curPageNum--;
		}
		SetSolutionPage();
	}
	
	/// <summary>
	/// Clamping at tPageNum keeps the page in range when Next is pressed on the last page.
	/// </summary>
	public void NextPage()	{
		
		if (curPageNum >= tPageNum){
			curPageNum = tPageNum;
		}else {
			curPageNum++;
		}
		SetSolutionPage();
	}

    ///UI 버튼 입력
    //다음 스테이지 이동
    public void OnNextLevel()
    {
        if (GM.XB.dicStageList[GM.current_Level].NextLevelID != "<none>")
        {
            //다음 스테이지 검색

            if (GM.XB.dicStageList.ContainsKey(GM.XB.dicStageList[GM.current_Level].NextLevelID) == true)
            {
                // current_Level takes GM.next_Level, which SelectPage set from the stage's
                // NextLevelID. next_Level is then recomputed from the new current level.
                GM.current_Level = GM.next_Level;
                GM.next_Level = GM.XB.dicStageList[GM.current_Level].NextLevelID; 
            }
            else
            {
                Debug.Log("Wrong NextLevelID : Not exsit id =" + GM.XB.dicStageList[GM.current_Level].NextLevelID );

            }

            // This runs even when the next id was missing from the stage list, so the in-game page
            // reopens on the unchanged level.
            InGamePage.SetActive(true);

        }
        else
        {
            Debug.Log("Final Level.");

            gameObject.SetActive(false);
            LoadingPage.SetActive (true);
            SelectPage.SetActive (true);
            AllStageClerObj.SetActive (true);
        }



    }



    //UI 셋팅
    void SetSolution()
    {
        SolutionText.text = GM.GetStringData(GM.SKV.MS_Solution);
		CurLevelText.text = GM.GetStringData(GM.XB.dicStageList [GM.current_Level].LevelNameID);
		
		// The password line is the localized label with the stage's raw Password appended.
		CurPasswordText.text =  GM.GetStringData(GM.SKV.MS_Password) + GM.XB.dicStageList [GM.current_Level].Password;

        NextLevelText.text = GM.GetStringData (GM.SKV.MS_NextLevel);
        // This order is needed: SetSolutionPage reads tPageNum and curPageNum, which
        // GetTotalPageNum sets.
        GetTotalPageNum();
        SetSolutionPage();

    }


    //활성화
    void OnEnable()
    {
        SetSolution();

    }
}
