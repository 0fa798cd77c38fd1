using UnityEngine;

//===================================================================
// PasswordField.cs
// This file contains the definition of a Password Field
//
// This creates a password masked text field
//===================================================================

public class PasswordField {

	public static string passwordField(Rect fieldRect, string password, char maskChar, int maxChars)
	{
			string thePass;
			// Masked text is drawn only on repaint and mouse down; other events see the real text
			// so the field edits real characters.
			if(Event.current.type == EventType.Repaint || Event.current.type == EventType.MouseDown)
			{
				thePass="";
				
				for(int i=0;i<password.Length;i++)
					thePass=thePass+maskChar;				
			}
			else thePass=password;
			
			// Cleared first so the check below only sees an edit in this field.
			GUI.changed=false;
			thePass=GUI.TextField(fieldRect, thePass, maxChars);
						
			// Unchanged input returns the original, so masking characters never replace the
			// password.
			if(GUI.changed)
				password=thePass;
						
			return password;
	}
	
}
