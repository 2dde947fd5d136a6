/*
 * Persists stage progress, player data and options as three dictionaries in one binary file. On
 * first run, Awake builds them from the bundled XML and writes the file. It then loads them back
 * from that file, and later runs load only from the file. Other classes change the dictionaries in
 * place and call saveDataSerialize to rewrite the whole file.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;				 
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;	


/// <summary>
/// BinaryFormatter can only write types marked Serializable, so each record class has the
/// attribute.
/// </summary>
[System.Serializable]
public class StageSaveData
{
    public string LevelID;
    public string LevelState;
    public bool IsSolution;
}

[System.Serializable]
public class PlayerSaveData
{
    public string PlayerID;
    public string PlayerLevel;
    public string UserName;
    public string IQLevel;
    public int TotalIQPoint;
    public int Diamond;
    public bool FacebookLogin;
}

[System.Serializable]
public class OptionSaveData
{
    public string PlayerID;
    public string Language;
    public string Sound;
}



/// <summary>
/// Dictionaries are keyed by LevelID and PlayerID; other code reads player and option data through
/// SKV key constants.
/// </summary>
public class SaveDataToBinary : MonoBehaviour {
	public XMLtoBinary XB;
	public TextAsset xmlSaveData;
	public Dictionary<string, StageSaveData> dicStageSaveData = new Dictionary<string, StageSaveData>();
	public Dictionary<string, PlayerSaveData> dicPlayerSaveData = new Dictionary<string, PlayerSaveData>();
	public Dictionary<string, OptionSaveData> dicOptionSaveData = new Dictionary<string, OptionSaveData>();

	//XML변환
	public void xmlSaveDataDeSerialize()
	{
		//최초 XML에서 불러오고 바이너리로 등록
		dicStageSaveData = new Dictionary<string, StageSaveData>();
		dicPlayerSaveData = new Dictionary<string, PlayerSaveData>();
		dicOptionSaveData = new Dictionary<string, OptionSaveData>();

		XmlDocument xmlDoc = new XmlDocument();
		
		// With no XML asset, the document stays empty, no nodes match, and the dictionaries stay
		// empty.
		if(xmlSaveData == null)
		{
			Debug.Log("savedata.xml file not find");
		}
		else {
			xmlDoc.LoadXml (xmlSaveData.text);
			Debug.Log(xmlSaveData.text);
		}
		
		XmlNodeList xstagesaveData = xmlDoc.SelectNodes("/root/StageSaveData");
		
		foreach (XmlNode node in xstagesaveData)
		{
			StageSaveData stagedata = new StageSaveData ();
			
			stagedata.LevelID = node["LevelID"].InnerText;
			stagedata.LevelState = node["LevelState"].InnerText;
            
			// Convert.ToBoolean takes "True" or "False" in any case and throws on other text. Add
			// throws on a duplicate LevelID.
			stagedata.IsSolution = Convert.ToBoolean(node["IsSolution"].InnerText);
			
			//Dictionary입력
			dicStageSaveData.Add(stagedata.LevelID,stagedata);
			
		}
		
		XmlNodeList xplayersaveData = xmlDoc.SelectNodes("/root/PlayerSaveData");
		
		foreach (XmlNode node in xplayersaveData)
		{
			PlayerSaveData playerdata = new PlayerSaveData ();
			
			playerdata.PlayerID = node["PlayerID"].InnerText;
			playerdata.PlayerLevel = node["PlayerLevel"].InnerText;
            playerdata.UserName = node["UserName"].InnerText;
            playerdata.IQLevel = node["IQLevel"].InnerText;
            playerdata.TotalIQPoint = Convert.ToInt32(node["TotalIQPoint"].InnerText);
            playerdata.Diamond = Convert.ToInt32(node["Diamond"].InnerText);
            playerdata.FacebookLogin = Convert.ToBoolean(node["FacebookLogin"].InnerText);
            
            //Dictionary입력
            dicPlayerSaveData.Add(playerdata.PlayerID,playerdata);
			
		}
		
		XmlNodeList xoptionsaveData = xmlDoc.SelectNodes("/root/OptionSaveData");

        foreach (XmlNode node in xoptionsaveData)
        {
            OptionSaveData optiondata = new OptionSaveData();

            optiondata.PlayerID = node["PlayerID"].InnerText;
            optiondata.Language = node["Language"].InnerText;
            optiondata.Sound = node["Sound"].InnerText;
            
            //Dictionary입력
            dicOptionSaveData.Add(optiondata.PlayerID, optiondata);

        }
    }

	public string pathForDocumentsFile(string filename)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)  //애플에서는 도큐먼트 폴더가 Documents 폴더가 보편적이다.
		{
			// Drops the last five characters of dataPath and then the last folder, and puts the
			// file in the Documents folder beside that folder.
			string path = Application.dataPath.Substring(0,Application.dataPath.Length - 5);
			path = path.Substring(0, path.LastIndexOf('/'));
			return Path.Combine(Path.Combine(path, "Documents"), filename);
		}		
		else if(Application.platform == RuntimePlatform.Android)
		{			
			string path = Application.persistentDataPath;
			// Uses the parent folder of persistentDataPath.
			path = path.Substring(0,path.LastIndexOf('/'));
			return Path.Combine(path, filename);
		}
		else
		{
			string path = Application.dataPath;
			path = path.Substring(0, path.LastIndexOf('/'));
			return Path.Combine(path, filename);
		}
    }

	public void saveDataSerialize()
	{
		string filePath = pathForDocumentsFile("SaveData2.dat"); 
		// FileMode.Create truncates an existing file, so each save rewrites all three
		// dictionaries.
		FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write); 
		StreamWriter sw = new StreamWriter(fileStream);

		// Writes stage, player and option data in that order; saveDataDeSerialize must read them
		// back in the same order.
		BinaryFormatter bf = new BinaryFormatter();
		//스테이지세이브 데이터 생성
		bf.Serialize(sw.BaseStream, dicStageSaveData);        
        //플레이어세이브 데이터 생성
        bf.Serialize(sw.BaseStream, dicPlayerSaveData);
        //옵션세이브 데이터 생성
        bf.Serialize(sw.BaseStream, dicOptionSaveData);

        sw.Close();
		fileStream.Close();
	}
	
	public void saveDataDeSerialize()
	{
		string filePath = pathForDocumentsFile("SaveData2.dat");
		Debug.Log(File.Exists(filePath));		
		// With no file, the dictionaries keep their current contents.
		if(File.Exists(filePath))
		{
			FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
			StreamReader sr = new StreamReader(fileStream);
			
			BinaryFormatter bf = new BinaryFormatter();
			
			dicStageSaveData = (Dictionary<string, StageSaveData>)bf.Deserialize(sr.BaseStream);
			dicPlayerSaveData = (Dictionary<string, PlayerSaveData>)bf.Deserialize(sr.BaseStream);
			dicOptionSaveData = (Dictionary<string, OptionSaveData>)bf.Deserialize(sr.BaseStream);
			
			sr.Close();
			fileStream.Close();
        }
		
	}
	
	/// <summary>
	/// Returns only the first line of the file, or null if the file does not exist.
	/// </summary>
	public string readStringFromFile(string filename)
	{
		string path = pathForDocumentsFile(filename); 
		if (File.Exists(path)) 
		{
			FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read); 
			StreamReader sr = new StreamReader(fileStream);
			
			string s = sr.ReadLine();
			
			sr.Close(); 
			fileStream.Close(); 
			return s;
		}
		return null;
	}
	
	void Awake()
	{
		//xml에서 로딩
        XB.InitDataLoad();
		
		// XB loads first. Then, if no save file exists, defaults come from the XML and are written
		// out, so the load below always reads from the file.
		Debug.Log (File.Exists(pathForDocumentsFile("SaveData2.dat")));
		//바이너리 from xml
		if (!File.Exists(pathForDocumentsFile("SaveData2.dat")))
		{
			Debug.Log("Create SaveData.dat");
			xmlSaveDataDeSerialize();
			saveDataSerialize();
			Debug.Log("Default Language setting");
		}
		
		//binary 에서 로딩
		if (File.Exists(pathForDocumentsFile("SaveData2.dat")))
		{
			saveDataDeSerialize ();
		}
		
		
	}
	
	
}
