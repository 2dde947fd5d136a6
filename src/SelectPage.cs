using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Stage select screen. Every enable rebuilds one grid page per ten save entries, then scrolls to
/// the page that holds the "Playing" level.
/// </summary>
public class SelectPage : MonoBehaviour {

	//매니저 불러오기
	public GameManager GM;
	public Animator FadeBlack;

	//레벨 슬롯 입력
	public GameObject CompleteLevelSlot;
	public GameObject CurrentLevelSlot;
	public GameObject LockedLevelSlot;
	public GameObject CommingSoonLevelSlot;

	//스테이지 그리
	public GameObject StageGrid;
	//스크롤뷰 뷰포트
	public GameObject ScrollViewport;
	//스크롤바
	public Scrollbar scrollBar_List;
	//새로운 오브젝트
	GameObject newGrid;	
	GameObject newLevelSlot;
	
	//레벨 텍스트
	public Text Tx_CurrentLevel;
	//완료레벨
	public Text Tx_CompleteLevels;
	
	public Text Tx_ComLevelCount;
	public Text Tx_TotalLevelCount;

    public Button prevPageButton;
    public Button nextPageButton;

	//받아올 변수 값
	string selected_Level;
	string level_State;
    int clear_Levels;
    int total_Levels;
    float keycountValue;
    float totalKeycoutValue;
	float currentPageNum;
	float totalPageNum;

	//전체 레벨 슬롯 삭제
	public void ClearLevelList()
	{
		// Destroy is deferred to the end of the frame, so the old pages stay under the viewport
		// until then.
		foreach (Transform child in ScrollViewport.transform)
		{
			Destroy (child.gameObject);
		}
	}
	
	/// <summary>
	/// Runs on every enable. Slot count and page count come from the save entries, not from the
	/// stage list.
	/// </summary>
	void SetSelectPage()
	{
		//active 될때 내용 다 지우기(초기화)
		ClearLevelList ();

		//현재 레벨 불러오기
		selected_Level = GM.current_Level;
		if (selected_Level != null) {
				
			//다음 스테이지 세팅
			if (GM.XB.dicStageList.ContainsKey (selected_Level) == true) {
				GM.next_Level = GM.XB.dicStageList[selected_Level].NextLevelID; 
			}
			else
            {
				Debug.Log("Not exsit Game Data levelID : " + selected_Level);
                
            }

			
		} else
        {
			Debug.Log ("Player Save Data PlayerLevelError");
        }
		
		//현재 레벨 출력
		Tx_CurrentLevel.text = GM.GetStringData(GM.XB.dicStageList [selected_Level].LevelNameID);

		Tx_CompleteLevels.text = GM.GetStringData(GM.SKV.MS_ComepleteLevels);

		totalKeycoutValue = Convert.ToSingle(GM.SDB.dicStageSaveData.Count);
        total_Levels = Convert.ToInt32(totalKeycoutValue);
		// The float division keeps the fraction for Ceiling. For example, 23 entries give 2.3,
		// which becomes 3 pages, and 0 entries give 0 pages.
		totalPageNum = Convert.ToSingle(System.Math.Ceiling(totalKeycoutValue/10));


        //레벨 슬롯 배치를 시작
        StartCoroutine("CreateLevelSlot");

    }

	/// <summary>
	/// Yields once per save entry, so one slot appears per frame. Page view and buttons are set
	/// only after the loop ends.
	/// </summary>
	IEnumerator CreateLevelSlot()
    {

        //key count 초기화
        keycountValue = 0; 

		//페이지 및 인스턴스 프리팹을 이용해서 스테이지 생성
		
		
		newGrid = Instantiate(StageGrid);
		// The first page exists before the loop, so even zero entries leave one empty page.
		newGrid.SetActive(true);
		newGrid.transform.SetParent(ScrollViewport.transform, false);
		
			
		//levelTNum 인덱스 초기화
		int childObjCount = 1;
		int createPageCount = 1;

		//클리어한 레벨 수
		int clearLevelTNum = 0;

		//불러온 세이브 데이터 만큼 반복 후 배치.
		foreach (System.Collections.Generic.KeyValuePair<string, StageSaveData> dicStageSaveMember in GM.SDB.dicStageSaveData) {
				
			//Dictionary에 데이터가 존재할떄 실행
			if (dicStageSaveMember.Key != null) {
				
				//세이브 데이터 상태 체크
				level_State = GM.SDB.dicStageSaveData [dicStageSaveMember.Key].LevelState;
                
                // Counted before the switch, so a "Playing" entry gets its 1-based position.
                // Position 11 gives Ceiling(1.1), which is page 2.
                keycountValue++;
				
				//상태에 따른 레벨 슬롯 입력.
				switch (level_State) {
				case ("Playing"):
					newLevelSlot = Instantiate (CurrentLevelSlot);
                    // If several entries are "Playing", the last one enumerated decides the start
                    // page.
                    currentPageNum = keycountValue / 10;
                    currentPageNum = Convert.ToSingle(System.Math.Ceiling(currentPageNum));

                        break;
				case ("Clear"):
					newLevelSlot = Instantiate (CompleteLevelSlot);
					clearLevelTNum++;
					break;
				case ("Lock"):
					newLevelSlot = Instantiate (LockedLevelSlot);
					break;
				case ("CommingSoon"):
					newLevelSlot = Instantiate (CommingSoonLevelSlot);
					break;
				default:
						Debug.Log ("Not exsit LevelState :" + level_State );
						// Unknown states get no slot but still advance the page counter below.
						newLevelSlot = null;
						break;
				}

				
					
				//그리드뷰 조각들을 만들어주고 정보를 보낸다.					
				if(newLevelSlot != null)
				{
					newLevelSlot.SetActive(true);
					// The slot prefab needs a SetSlotID receiver, or SendMessage logs an error.
					newLevelSlot.SendMessage ("SetSlotID", dicStageSaveMember.Key);
					newLevelSlot.transform.SetParent (newGrid.transform, false);
				}
					
					
					//10개씩 한페이지, 다음페이지 생성
					if (childObjCount == 10) {
							childObjCount = 1;
							createPageCount++;
							
							//11페이지 이상 뷰 생성 방지
							if (createPageCount <= totalPageNum) {
								newGrid = Instantiate (StageGrid);
								newGrid.SetActive (true);
								newGrid.transform.SetParent (ScrollViewport.transform, false);
							}
							
					} else {
							
							//임시 카운터 사용
							childObjCount++;
					}


				} //Dictionary에 데이터 존재 여부 확인 후 작업

				yield return null;

			} //foreach


        Debug.Log("End Create level Slot!!");


			Debug.Log ("MoveCurrentPageNum");

			//시작 페이지 뷰 세팅
			scrollBar_List.numberOfSteps = Convert.ToInt32(totalPageNum);
        
			//페이지 뷰 세팅
			if(currentPageNum == 0){
				currentPageNum = 1;
			}

			SetCurrentPageView(currentPageNum);

			//스테이지 체크 텍스트 변경
			Tx_ComLevelCount.text = clearLevelTNum.ToString ();

		
		Tx_TotalLevelCount.text = "/" + total_Levels.ToString ();

                

		SetPageButton ();
    }

    
    /// <summary>
    /// Page numbers only come from Ceiling, ++ and --, so they are whole and == matches exactly.
    /// The "Normal" trigger restores the idle look of a re-enabled button.
    /// </summary>
    void SetPageButton(){

        //이전 버튼 활성화
		if (currentPageNum == 1) {
			prevPageButton.interactable = false;
		} else {
			prevPageButton.interactable = true;	  //인터렉션 효과 보이게 하기
			prevPageButton.gameObject.GetComponent<Animator>().SetTrigger("Normal"); 
		}

        //다음 버튼 활성화
		if (currentPageNum == totalPageNum) {
			nextPageButton.interactable = false;
		} else {
			nextPageButton.interactable = true;	  //인터렉션 효과 보이게 하기
			nextPageButton.gameObject.GetComponent<Animator>().SetTrigger("Normal"); 
		}
    }

	void SetCurrentPageView(float curNum){
		
		float scrollWidth;
		float childSpacingValue;
		float childWidthValue;

		scrollWidth = ScrollViewport.GetComponent<RectTransform>().sizeDelta.x;

		childSpacingValue = ScrollViewport.GetComponent<HorizontalLayoutGroup>().spacing;


		// Width of one page is (viewport width − spacing × (pages − 1)) / pages. A width of 2200
		// with spacing 20 over 2 pages gives 1090.
		childWidthValue = ( scrollWidth - (childSpacingValue * (totalPageNum-1)) ) / totalPageNum;

		Debug.Log(scrollWidth);
		Debug.Log(childWidthValue);
		Debug.Log(childSpacingValue);
		Debug.Log(curNum);
		Debug.Log (-((curNum-1) * childWidthValue + (childSpacingValue*(curNum-1)))) ;
		
		// Shifts left by (page − 1) × (page width + spacing). Page 2 in that example sits at
		// −1110. Y is fixed at −62.
		ScrollViewport.GetComponent<RectTransform> ().anchoredPosition = new Vector2(-((curNum-1) * childWidthValue + (childSpacingValue*(curNum-1)))  , -62);
	}

    public void NextPage()
    {
        // Clamps at the last page.
        if (currentPageNum >= totalPageNum)
        {
            currentPageNum = totalPageNum;
        } else
        {
            currentPageNum++;

        }
        SetCurrentPageView(currentPageNum);	
        SetPageButton ();
    }

    public void PrevPage()
    {
        // Clamps at page 1.
        if (currentPageNum <= 1)
        {
            currentPageNum = 1;
        }
        else
        {
            currentPageNum--;

        }
        SetCurrentPageView(currentPageNum);	
        SetPageButton ();
    }

    
	//자동실행
	void OnEnable(){
		//셀렉트 페이지 활성화
		SetSelectPage();
	}
}
