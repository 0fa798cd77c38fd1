/*
 * Wraps XmlDocument with tag and index access plus conversions from element text. The constructor
 * parses the given string; if parsing fails, it logs the error and keeps the raw string, which
 * Text and ToString then return. The string indexer gathers matching elements into a fresh <root>
 * document, which Count and the int indexer then walk by child. An "@" prefix reads an attribute
 * instead. The explicit operators parse Text into numbers, vectors and colours.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class XML : XmlDocument
{
	private string	_xml;
	private bool	isInvalid;
	
	public XML(string p_data)
	{
		isInvalid = false;
		// With no resolver, external references such as DTDs are not fetched while LoadXml parses.
		XmlResolver = null;
		
		_xml = p_data;
		// The exception is caught, so construction never throws on bad input and isInvalid records
		// the failure.
		try { LoadXml(_xml); } catch (System.Exception e) { WebDebugger.Log("XML error: " + e.Message); isInvalid = true; }
	}
	
	/// <summary>
	/// Expects a &lt;root&gt; element, as the string indexer builds; an invalid document reports 0.
	/// </summary>
	public int	Count { get { return isInvalid ? 0 : GetElementsByTagName("root").Item(0).ChildNodes.Count; } }
	
	public XML	this[string tag]
	{
		get
		{
			char first		= tag[0];
			string name		= tag;
			
			// Reads an attribute of the document's first child; for example, ["@id"] on <item
			// id="5"/> builds XML from "5", which fails to parse, so its Text is the raw value
			// "5".
			if (first == '@')
				return new XML(ChildNodes[0].Attributes[name.Remove(0, 1)].Value);
			
			// normal nodes
			XmlNodeList nodes	= GetElementsByTagName(name);
			int total			= nodes.Count;
			string newXML		= "";
			
			for (int i = 0; i < total; i++)
				newXML += nodes[i].OuterXml;
			
			return new XML("<root>" + newXML + "</root>");
		}
	}
	
	public XML	this[int pos]
	{
		get
		{
			// An invalid document has no children, so it returns another wrapper around its raw
			// text.
			if (isInvalid)
				return new XML(Text);
			
			return new XML(GetElementsByTagName("root").Item(0).ChildNodes[pos].OuterXml);
		}
	}
	
	public string		Text
	{
		get { return isInvalid ? _xml : InnerText; }
	}
	
	public override string ToString()
	{
		if (isInvalid)
			return _xml;
		
		return InnerXml;
	}
	
	// Default conversions
	public static explicit	operator string(XML v)		{	return			(v.Text);	}
	public static explicit	operator char(XML v)		{	return			(v.Text)[0];	}
	public static explicit	operator float(XML v)		{	return float.Parse(v.Text, ApplicationManager.FloatInfo());	}
	
	public static explicit operator int(XML v)
	{
		string s = v.Text;
		
		// Accepts "0x1F" or "#1F" as hexadecimal, both giving 31, and decimal otherwise.
		if (s.Length >= 3 && s[0] == '0' &&
			s[1].ToString().ToLower() == "x")
			return int.Parse(s.Remove(0,2),
							System.Globalization.NumberStyles.HexNumber);
		
		if (s.Length >= 2 && s[0] == '#')
			return int.Parse(s.Remove(0,1),
							System.Globalization.NumberStyles.HexNumber);
		
		return int.Parse(s);
	}

	public static explicit operator uint(XML v)
	{
		string s = v.Text;
		
		if (s.Length >= 3 && s[0] == '0' &&
			s[1].ToString().ToLower() == "x")
			return uint.Parse(s.Remove(0,2),
							System.Globalization.NumberStyles.HexNumber);
		
		if (s.Length >= 2 && s[0] == '#')
			return uint.Parse(s.Remove(0,1),
							System.Globalization.NumberStyles.HexNumber);
		
		return uint.Parse(s);
	}
	
	public static explicit operator Vector2(XML v)
	{
		// Expects comma-separated values, such as "1,2"; each part is parsed with the number
		// format from ApplicationManager.FloatInfo, and fewer parts than components cause an index
		// error.
		string[] text = v.Text.Split(',');
		
		if (text == null)
			return Vector2.zero;
		
		float x		= float.Parse(text[0] != null ? text[0] : "0", ApplicationManager.FloatInfo());
		float y		= float.Parse(text[1] != null ? text[1] : "0", ApplicationManager.FloatInfo());
		
		return new Vector2(x, y);
	}

	public static explicit operator Vector3(XML v)
	{
		string[] text = v.Text.Split(',');
		
		if (text == null)
			return Vector3.zero;
		
		float x		= float.Parse(text[0] != null ? text[0] : "0", ApplicationManager.FloatInfo());
		float y		= float.Parse(text[1] != null ? text[1] : "0", ApplicationManager.FloatInfo());
		float z		= float.Parse(text[2] != null ? text[2] : "0", ApplicationManager.FloatInfo());
		
		return new Vector3(x, y, z);
	}
	
	public static explicit operator Vector4(XML v)
	{
		string[] text = v.Text.Split(',');
		
		if (text == null)
			return Vector3.zero;
		
		float x		= float.Parse(text[0] != null ? text[0] : "0", ApplicationManager.FloatInfo());
		float y		= float.Parse(text[1] != null ? text[1] : "0", ApplicationManager.FloatInfo());
		float z		= float.Parse(text[2] != null ? text[2] : "0", ApplicationManager.FloatInfo());
		float angle	= float.Parse(text[3] != null ? text[3] : "0", ApplicationManager.FloatInfo());
		
		return new Vector4(x, y, z, angle);
	}
	
	public static explicit operator Color(XML v)
	{
		string[] text = v.Text.Split(',');
		
		if (text == null)
			return Color.black;
		
		// A single value is read as a packed RGB integer; for example, "#FF8000" gives r 1, g
		// 128/255 and b 0.
		if (text.Length == 1)
		{
			uint _rgb	= (uint) v;
			
			return new Color((float) ((_rgb >> 16) & 0xFF) / 255, (float) ((_rgb >> 8) & 0xFF) / 255, (float) (_rgb & 0xFF) / 255);
		}
		
		float r		= float.Parse(text[0] != null ? text[0] : "0", ApplicationManager.FloatInfo());
		float g		= float.Parse(text[1] != null ? text[1] : "0", ApplicationManager.FloatInfo());
		float b		= float.Parse(text[2] != null ? text[2] : "0", ApplicationManager.FloatInfo());
		float a		= 1;
		
		// Alpha is optional and stays 1 unless a fourth value is present.
		if (text.Length >= 4)
			a		= float.Parse(text[3] != null ? text[3] : "1", ApplicationManager.FloatInfo());
		
		return new Color(r, g, b, a);
	}
}
