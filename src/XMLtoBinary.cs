/*
 * Reads stage, IQ and string records from an XML TextAsset into three dictionaries, writes them to
 * a binary .dat file, and can rebuild the dictionaries from that file. InitDataLoad runs the steps
 * in order: parse the XML, write the file, then reload from it. The file holds, for each table in
 * stage, IQ and string order, an Int32 count followed by that many records. serialize and
 * deSerialize must keep the same field order and types. Every string goes through
 * WriteText/ReadText, so a null value comes back as null.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

#region Data Class


//--Stage Data---
[System.Serializable]
public class StageList
{
    /// <summary>
    /// LevelID is the key in dicStageList, so two XML records with the same LevelID make
    /// Dictionary.Add throw during XMLdesrialize.
    /// </summary>
    public string LevelID;      //단계아이디
    public string NextLevelID;      //다음 단계아이디
    public string LevelNameID;      //단계명
    public string MainCodeID;       //주 단서
    public string Clue01ID;     //부 단서1
    public string Clue02ID;     //부 단서2
    public string Solution01ID;     //해설1
    public string Solution02ID;     //해설2
    public string Solution03ID;     //해설3
    public string Password;     //암호
    /// <summary>
    /// Parsed with Convert.ToInt32, so non-numeric XML text throws FormatException; stored in the
    /// file as a four-byte integer.
    /// </summary>
    public int PlusIQ;          //추가 IQ


}
//--String Data---
[System.Serializable]
public class StringList
{
    /// <summary>
    /// StringID is the key in dicStringList and must be unique across the XML.
    /// </summary>
    public string StringID;     //문자열 아이디
    public string Korean;       //한국어 문자     
    public string English;      //영어 문자
}

[Serializable()]
public class IQList
{
    /// <summary>
    /// IQLevel is the key in dicIQList; ReqIQPoint is parsed and stored as an integer like PlusIQ.
    /// </summary>
    public string IQLevel;  //IQ 레벨
    public int ReqIQPoint;  //도달 요구 IQ 포인트
    public string IQStringID;   //IQ level명 표시
}


#endregion
public class XMLtoBinary : MonoBehaviour
{
    /// <summary>
    /// If this is unassigned, XMLdesrialize logs and returns with all three dictionaries empty.
    /// </summary>
    public TextAsset GameData;

    /// <summary>
    /// Each load replaces these instances instead of clearing them, so a reference to an older
    /// dictionary kept elsewhere does not see new data.
    /// </summary>
    public Dictionary<string, StageList> dicStageList = new Dictionary<string, StageList>();
    public Dictionary<string, IQList> dicIQList = new Dictionary<string, IQList>();
    public Dictionary<string, StringList> dicStringList = new Dictionary<string, StringList>();



    public void XMLdesrialize()
    {
        // The reset happens before the null check, so a missing asset still leaves empty tables
        // rather than stale ones.
        dicStageList = new Dictionary<string, StageList>();
        dicStringList = new Dictionary<string, StringList>();
        dicIQList = new Dictionary<string, IQList>();

        XmlDocument xml = new XmlDocument();
        // With no resolver, external DTDs and entities referenced by the XML are not fetched.
        xml.XmlResolver = null;
        if (GameData == null)
        {
            Debug.Log("xmlfiles not find");
            return;
        }

        // Malformed XML makes LoadXml throw an XmlException; the dictionaries are already empty at
        // that point.
        xml.LoadXml(GameData.text);
        Debug.Log(GameData.text);

        //-------------------------------------------------------
        XmlNodeList dicStageNodeList = xml.SelectNodes("/root/StageList");
        // Only StageList elements that are direct children of the root element named root are
        // matched. A record missing any child element yields a null indexer result, and reading
        // InnerText then throws.
        foreach (XmlNode xn in dicStageNodeList)
        {
            StageList m_cStage = new StageList();

            m_cStage.LevelID = xn["LevelID"].InnerText; //단계아이디  
            m_cStage.NextLevelID = xn["NextLevelID"].InnerText; //다음 단계아이디     
            m_cStage.LevelNameID = xn["LevelNameID"].InnerText; //레벨명
            m_cStage.MainCodeID = xn["MainCodeID"].InnerText; //주 단서
            m_cStage.Clue01ID = xn["Clue01ID"].InnerText; //보조 단서명01
            m_cStage.Clue02ID = xn["Clue02ID"].InnerText; //보조 단서명02
            m_cStage.Solution01ID = xn["Solution01ID"].InnerText; //해설1
            m_cStage.Solution02ID = xn["Solution02ID"].InnerText; //해설2
            m_cStage.Solution03ID = xn["Solution03ID"].InnerText; //해설3
            m_cStage.Password = xn["Password"].InnerText;//암호
            m_cStage.PlusIQ = Convert.ToInt32(xn["PlusIQ"].InnerText);//추가 IQ

            // A duplicate key throws here, leaving this table partly filled and the IQ and string
            // tables empty.
            dicStageList.Add(m_cStage.LevelID, m_cStage);  // Level를 이용한다. 
        }

        XmlNodeList dicIQNodeList = xml.SelectNodes("/root/IQList");
        foreach (XmlNode xn in dicIQNodeList)
        {
            IQList m_cIQ = new IQList();
            m_cIQ.IQLevel = xn["IQLevel"].InnerText; //IQ 레벨 
            m_cIQ.ReqIQPoint = Convert.ToInt32(xn["ReqIQPoint"].InnerText); //IQ 레벨 도달시 필요 포인트. 
            m_cIQ.IQStringID = xn["IQStringID"].InnerText; //IQ 표시될 StringID


            dicIQList.Add(m_cIQ.IQLevel, m_cIQ);  // Level를 이용한다. 
        }

        XmlNodeList dicStringNodeList = xml.SelectNodes("/root/StringList");
        foreach (XmlNode xn in dicStringNodeList)
        {
            StringList m_cString = new StringList();
            m_cString.StringID = xn["StringID"].InnerText; //StringID명 
            m_cString.Korean = xn["Korean"].InnerText; //국문명 
            m_cString.English = xn["English"].InnerText; //영문명 
            dicStringList.Add(m_cString.StringID, m_cString);
        }
    }

    /// <summary>
    /// Builds the full path of a data file in a folder chosen per platform; serialize and
    /// deSerialize both call it, so they resolve to the same file.
    /// </summary>
    public string pathForDocumentsFile(string filename)
    {

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Drops the last five characters of dataPath, then cuts at the last slash. Example:
            // "/a/b/App.app/Data" becomes "/a/b/App.app", then "/a/b", giving
            // "/a/b/Documents/GameData2.dat".
            string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
            path = path.Substring(0, path.LastIndexOf('/'));
            return Path.Combine(Path.Combine(path, "Documents"), filename);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            // Uses the parent of persistentDataPath. Example: "/x/y/files" gives
            // "/x/y/GameData2.dat".
            string path = Application.persistentDataPath;
            path = path.Substring(0, path.LastIndexOf('/'));
            return Path.Combine(path, filename);
        }
        else
        {
            // Uses the parent of dataPath; in the editor dataPath ends in Assets, so
            // "C:/Proj/Assets" gives "C:/Proj/GameData2.dat".
            string path = Application.dataPath;
            path = path.Substring(0, path.LastIndexOf('/'));
            return Path.Combine(path, filename);
        }
    }


    public void serialize()
    {

        string filePath = pathForDocumentsFile("GameData2.dat");
        // FileMode.Create replaces any existing file, so every call rewrites the whole data set.
        FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);

        StreamWriter stream = new StreamWriter(fileStream);
        // The BinaryWriter writes to the file stream directly; the StreamWriter is only used to
        // reach BaseStream.
        BinaryWriter writer = new BinaryWriter(stream.BaseStream);

        writer.Write(dicStageList.Count);
        foreach (KeyValuePair<string, StageList> pair in dicStageList)
        {
            StageList stage = pair.Value;
            // The dictionary key is written before the record's own id field; deSerialize uses
            // this stored key when rebuilding the table.
            WriteText(writer, pair.Key);
            WriteText(writer, stage.LevelID);
            WriteText(writer, stage.NextLevelID);
            WriteText(writer, stage.LevelNameID);
            WriteText(writer, stage.MainCodeID);
            WriteText(writer, stage.Clue01ID);
            WriteText(writer, stage.Clue02ID);
            WriteText(writer, stage.Solution01ID);
            WriteText(writer, stage.Solution02ID);
            WriteText(writer, stage.Solution03ID);
            WriteText(writer, stage.Password);
            writer.Write(stage.PlusIQ);
        }

        writer.Write(dicIQList.Count);
        foreach (KeyValuePair<string, IQList> pair in dicIQList)
        {
            IQList iq = pair.Value;
            WriteText(writer, pair.Key);
            WriteText(writer, iq.IQLevel);
            writer.Write(iq.ReqIQPoint);
            WriteText(writer, iq.IQStringID);
        }

        writer.Write(dicStringList.Count);
        foreach (KeyValuePair<string, StringList> pair in dicStringList)
        {
            StringList text = pair.Value;
            WriteText(writer, pair.Key);
            WriteText(writer, text.StringID);
            WriteText(writer, text.Korean);
            WriteText(writer, text.English);
        }

        // Flushing pushes buffered bytes out before closing. Closing the StreamWriter also closes
        // the underlying file stream, so the second Close has nothing left to do.
        writer.Flush();
        stream.Close();
        fileStream.Close();
    }

    /// <summary>
    /// Does nothing when the file is missing. Each read must mirror serialize exactly; if it
    /// drifts, later fields shift, and a truncated file throws EndOfStreamException.
    /// </summary>
    public void deSerialize()
    {
        string filePath = pathForDocumentsFile("GameData2.dat");
        if (File.Exists(filePath))
        {
            FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            StreamReader stream = new StreamReader(fileStream);
            // The BinaryReader reads the file stream itself, so the StreamReader never buffers or
            // consumes any bytes.
            BinaryReader reader = new BinaryReader(stream.BaseStream);

            dicStageList = new Dictionary<string, StageList>();
            int stageCount = reader.ReadInt32();
            for (int i = 0; i < stageCount; i++)
            {
                string key = ReadText(reader);
                StageList stage = new StageList();
                stage.LevelID = ReadText(reader);
                stage.NextLevelID = ReadText(reader);
                stage.LevelNameID = ReadText(reader);
                stage.MainCodeID = ReadText(reader);
                stage.Clue01ID = ReadText(reader);
                stage.Clue02ID = ReadText(reader);
                stage.Solution01ID = ReadText(reader);
                stage.Solution02ID = ReadText(reader);
                stage.Solution03ID = ReadText(reader);
                stage.Password = ReadText(reader);
                stage.PlusIQ = reader.ReadInt32();
                dicStageList.Add(key, stage);
            }

            dicIQList = new Dictionary<string, IQList>();
            int iqCount = reader.ReadInt32();
            for (int i = 0; i < iqCount; i++)
            {
                string key = ReadText(reader);
                IQList iq = new IQList();
                iq.IQLevel = ReadText(reader);
                iq.ReqIQPoint = reader.ReadInt32();
                iq.IQStringID = ReadText(reader);
                dicIQList.Add(key, iq);
            }

            dicStringList = new Dictionary<string, StringList>();
            int stringCount = reader.ReadInt32();
            for (int i = 0; i < stringCount; i++)
            {
                string key = ReadText(reader);
                StringList text = new StringList();
                text.StringID = ReadText(reader);
                text.Korean = ReadText(reader);
                text.English = ReadText(reader);
                dicStringList.Add(key, text);
            }

            stream.Close();
            fileStream.Close();
        }
    }

    /// <summary>
    /// Writes a bool flag and then, only for non-null values, a length-prefixed UTF-8 string.
    /// Example: "ab" takes four bytes (01, 02, 'a', 'b'); null takes one byte (00).
    /// </summary>
    private static void WriteText(BinaryWriter writer, string value)
    {
        writer.Write(value != null);
        if (value != null)
        {
            writer.Write(value);
        }
    }

    private static string ReadText(BinaryReader reader)
    {
        // Reads the flag that WriteText wrote and returns null when it is false, so null values
        // survive the round trip.
        return reader.ReadBoolean() ? reader.ReadString() : null;
    }

    /// <summary>
    /// If GameData is null, serialize still writes three zero counts over any existing file, and
    /// the reload then yields empty tables.
    /// </summary>
    public void InitDataLoad()
    {
        XMLdesrialize();

        serialize();
        if (File.Exists(pathForDocumentsFile("GameData2.dat")))
        {
            // The tables in memory end up as read back from the file, not as parsed from the XML.
            deSerialize();
        }
    }

    /// <summary>
    /// Nothing is loaded here; InitDataLoad has to be invoked explicitly.
    /// </summary>
    void Awake()
    {

    }
}
