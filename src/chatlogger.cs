/*
 * Dumps chat history to ChatLog.xml under the application's data folder and can read it back. Save
 * joins every entry of centralGUI.entries as "sender: text" lines into _data. CreateXML then
 * writes _data to that path, replacing any existing file. LoadXML reads the file back into _data.
 * The UTF-8 and serialisation helpers are separate utilities.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

public class chatlogger : MonoBehaviour {

	private Rect _Save;
	private Rect _Load;
	private Rect _SaveMSG;
	private Rect _LoadMSG;
	
	private string _FileLocation;
	private bool goodToGo;
	private string _FileName;
	
	private string _data;

	void Awake(){
		_FileLocation = Application.dataPath;
		_FileName = "ChatLog.xml";
	}
	
	public void Save() {
		_FileName = "ChatLog.xml";
		_data = string.Empty;
		for (int i = 0; i < centralGUI.entries.Count; i++) {
			// Each entry becomes "sender: text " followed by a newline, in list order.
			_data += (((centralGUI.ChatEntry)centralGUI.entries.ToArray()[i]).sender + ": " + ((centralGUI.ChatEntry)centralGUI.entries.ToArray()[i]).text + " \n");
		}
		CreateXML();
	}
	
	public string UTF8ByteArrayToString(Byte[] characters) {
		UTF8Encoding encoding = new UTF8Encoding();
		String constructedString = encoding.GetString(characters);
		return (constructedString);
	}
	
	public Byte[] StringToUTF8ByteArray(String pXmlString) {
		UTF8Encoding encoding = new UTF8Encoding();
		Byte[] byteArray = encoding.GetBytes(pXmlString);
		return byteArray;
	}
	
	/// <summary>
	/// Serialises through an XmlSerializer built for string and returns the UTF-8 text accumulated
	/// in the memory stream.
	/// </summary>
	public string SerializeObject(object pObject) {
	    string XmlizedString = null;
	    MemoryStream memoryStream = new MemoryStream();
	    XmlSerializer xs = new XmlSerializer(typeof(String));
	    XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
	    xs.Serialize(xmlTextWriter, pObject);
	    memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
	    XmlizedString= UTF8ByteArrayToString(memoryStream.ToArray());
	    return XmlizedString;
	}
	
	public void CreateXML() {
		_FileLocation = Application.dataPath;
		StreamWriter writer;
		FileInfo t = new FileInfo(_FileLocation + "/" + _FileName);
		// Both branches end with a fresh file holding only _data; an existing file is deleted
		// first.
		if(!t.Exists)
		{
			writer = t.CreateText();
			writer.Write(_data);
			writer.Close();
		}
		else
		{
			t.Delete();
			writer = t.CreateText();
			writer.Write(_data);
			writer.Close();
		}
		Debug.Log("File written.");
	}
	
	public void LoadXML() {
		_FileLocation = Application.dataPath;
		// Reads the whole file as text into _data; _FileName must be set, which Awake does.
		StreamReader r = File.OpenText(_FileLocation + "/" + _FileName);
       	string _info = r.ReadToEnd();
       	r.Close();
      	 _data=_info;
       Debug.Log("File Read");
	}
}
