/*
 * At start, fills every listed GUIText and TextMesh with the text AllTexts.GetText returns for the
 * entry's textName, after turning escaped line breaks into real ones. Entries with an empty name
 * are skipped.
 */
using UnityEngine;

[System.Serializable]
public class TextPropertie {
	public string textName;
	public GUIText[] guiText;
	public TextMesh[] textMesh;
}
public class Set3DText : MonoBehaviour {
	public TextPropertie[] textProperties;
		
	// Use this for initialization
	void Start () {
		if(textProperties != null)
		{
			for(int i = 0; i < textProperties.Length; i++)
			{
				if(textProperties[i].textName != "")
				{
					if(textProperties[i].guiText != null)
						for(int y = 0; y < textProperties[i].guiText.Length; y++)
							textProperties[i].guiText[y].text = ReplaceReturn(AllTexts.GetText(textProperties[i].textName));
						
					if(textProperties[i].textMesh != null)
						for(int ii = 0; ii < textProperties[i].textMesh.Length; ii++)
							textProperties[i].textMesh[ii].text = ReplaceReturn(AllTexts.GetText(textProperties[i].textName));
				}
			}
		}
	}
	
	/// <summary>
	/// A backslash followed by n becomes a newline. A backslash before any other character, or at
	/// the end, is dropped and the next character kept, so c\d becomes cd. A null p_text throws.
	/// </summary>
	public static string ReplaceReturn(string p_text)
	{
		string toReturn = "";
		
		for(int i = 0; i < p_text.Length; i++)
		{
			if(p_text[i] == '\\')
			{
				if(i < p_text.Length - 1 && p_text[i+1] == 'n')
				{
					toReturn += '\n';
					i++;
				}
			}
			else
				toReturn += p_text[i];
		}
		
		return toReturn;
	}
}
