/*
 * Loads per-language UI strings from language.xml in the application data folder and serves them
 * by key. Initialize clears the table and starts the read. Update must then be polled until the
 * read finishes; it keeps the raw XML and calls ChangeLanguage for Config.LANGUAGE. Until then
 * GetText returns empty strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AllTexts
{
	#region Variables
	public static WWW con = null;
	public static string xmlData;
	public static XML xmlDocument;
	public enum Languages{PT_BR, EN, ES};
	public static Dictionary<string, string> currentLanguage;
	#endregion
	
	#region Public Functions
	public static void Initialize(){
		currentLanguage = new Dictionary<string, string>();
		
		xmlData = "";
		xmlDocument = null;
		
		string dataPath = "";
		switch(Application.platform){
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
		case RuntimePlatform.WindowsPlayer:
		case RuntimePlatform.WindowsEditor:
			dataPath = "file://";
			break;
		}
		
		dataPath += Application.dataPath +"/language.xml";
		con = new WWW(dataPath);
	}
	public static void Update(){
		if(con != null){
			if(con.isDone){
				if(con.error == null){
					xmlData = con.data;
					ChangeLanguage(Config.LANGUAGE);
				}else{
					WebDebugger.Log("AllTexts: " + con.error);
				}
				con.Dispose();
				con = null;
			}
		}
	}
	public static string GetText(string key){
		if(currentLanguage != null){
			if(currentLanguage.ContainsKey(key)){
				return Set3DText.ReplaceReturn(currentLanguage[key]);
			}else{
				return "";
			}
		}else{
			return "";
		}
	}
	#endregion
	
	#region Private Functions
	public static void ChangeLanguage(Languages t_language){
		Config.LANGUAGE = t_language;
		
		if(xmlData != ""){
			xmlDocument = new XML(xmlData);
			XML xmlNode = xmlDocument["text"];
			int count = xmlNode.Count;
			// The element name is the enum name in lower case, so EN reads each text node's en
			// child and PT_BR its pt_br child, keyed by the node's id attribute.
			string t_str = Languages.GetName(typeof(Languages), t_language).ToLower();
			for(int i=0; i<count; i++){
				XML t_xmlNode = xmlNode[i];
				currentLanguage[(string)t_xmlNode["@id"]] = (string)t_xmlNode[t_str][0];
			}
		}
	}
	#endregion
}
