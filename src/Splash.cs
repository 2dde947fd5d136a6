/*
 * A button handler loads the scene named "InGame".
 */
using UnityEngine;
using  UnityEngine.SceneManagement;

public class Splash : MonoBehaviour {

	public int SceneID = 1;

	//버튼에 사용하는 함수
	public void LoadSceneGame(){
        SceneManager.LoadScene("InGame");
	}

}
