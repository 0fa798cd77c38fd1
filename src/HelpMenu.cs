/*
 * Turns four XML strings into help pages and draws one of them in a scrolling IMGUI area. The
 * constructor parses each string into a list of TextItem entries and registers ScreenListener on
 * the "SCREEN" channel. A click on a help menu item changes state and resets the scroll. Each
 * Update call rebuilds the area from the MenuManager corners and draws the list that matches
 * state. A link button opens its address.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// A help link: title is the button text, address is the URL it opens.
/// </summary>
public class LinkItem
{
    public string title;
    public string address;

    public LinkItem()
    {
        this.title = "";
        this.address = "";
    }

    ~LinkItem()
    {
        this.title = "";
        this.address = "";
    }
}

/// <summary>
/// One help entry: a title, optional body text, and links, which stays null when the item has no
/// link node.
/// </summary>
public class TextItem
{
    public string title;
    public string text;
    public LinkItem[] links;

    public TextItem()
    {
        this.title = "";
        this.text = "";
        this.links = null;
    }

    ~TextItem()
    {
        this.title = "";
        this.text = "";
        this.links = null;
    }
}
 
/// <summary>
/// Help pages built from the static XML strings, which must be set before construction. One list is
/// drawn at a time, starting with how-to-play.
/// </summary>
public class HelpMenu : IScreen
{
	/// <summary>
	/// These are read only by the constructor, so assigning them later does not change a menu that
	/// is already built.
	/// </summary>
	public static string HOW_TO_PLAY;
    public static string MULTIPLAYER;
    public static string RANKING;
    public static string COMUNIDADES;


    /// <summary>
    /// The constructor starts at COMOJOGAR and ScreenListener never sets NONE; NONE makes Update
    /// draw nothing.
    /// </summary>
    private enum HelpState
    {
        NONE,
		MULTIPLAYER,
		COMOJOGAR,
		COMUNIDADES,
		RANKING        
    }

    /// <summary>
    /// Holds the scroll offset between frames; BeginScrollView reads it and returns the updated
    /// value.
    /// </summary>
    private Vector2 scrool;
    private GUISkin guiSkin;
    private List<TextItem> howToPlay;

    private List<TextItem> multiplayer;

    private List<TextItem> ranking;

    private List<TextItem> comunidades;

    private HelpState state;

    public HelpMenu(GUISkin p_guiSkin)
    {
        this.howToPlay = InitializeList(HOW_TO_PLAY);
        this.multiplayer = InitializeList(MULTIPLAYER);
        this.ranking = InitializeList(RANKING);
        this.comunidades = InitializeList(COMUNIDADES);

        this.guiSkin = p_guiSkin;
        this.scrool = Vector2.zero;
        this.state = HelpState.COMOJOGAR;

        // Lets menu clicks on the "SCREEN" channel switch the page shown.
        EventManager.AddListener(ScreenListener, "SCREEN");
    }

    /// <summary>
    /// Reads the items under the node named by the lowercase current language. Null or empty XML
    /// gives an empty list.
    /// </summary>
    private List<TextItem> InitializeList(string p_xml)
    {
        List<TextItem> items = new List<TextItem>();
        if((p_xml != null) && (p_xml != ""))
        {
            p_xml = Set3DText.ReplaceReturn(p_xml);
            XML helpXml = new XML(p_xml);

            // The language node is found by lowercasing Config.LANGUAGE's text; for example, a
            // value whose ToString is "EN" selects the node "en".
            XML item = helpXml[Config.LANGUAGE.ToString().ToLower()]["item"];
            // The item count is read once into count, and the loop then indexes each item node by
            // position.
            for (int count = item.Count, i = 0; i < count; i++)
            {
                TextItem element = new TextItem();

                // Every item needs a title node; text and link nodes are optional.
                element.title = item[i]["title"].Text;

                if (item[i]["text"] != null)
                    element.text = item[i]["text"].Text;

                if (item[i]["link"] != null)
                {
                    XML link = item[i]["link"];
                    int linkCount = link.Count;
                    // The array has one slot per link node, and each slot is filled in the loop
                    // below.
                    element.links = new LinkItem[linkCount];
                    for (int j = 0; j < linkCount; j++)
                    {
                        element.links[j] = new LinkItem();
                        element.links[j].address = link[j].Text;
                        // A link's title comes from its "title" attribute, its address from the
                        // node text.
                        element.links[j].title = (string)link[j]["@title"];
                    }
                }

                items.Add(element);
            }
        }

        return items;
    }

    /// <summary>
    /// Each item gets its own vertical group: a title, a 5-unit gap, optional text with another
    /// gap, and link buttons, then 20 units before the next item. A null list draws nothing.
    /// </summary>
    private void DrawList(List<TextItem> p_list)
    {
        if(p_list != null)
        {
            for(int i = 0; i < p_list.Count; i++)
            {
                GUILayout.BeginVertical();

                if(p_list[i].title != "" && p_list[i].title != null)
                    GUILayout.Label(p_list[i].title, GUI.skin.GetStyle("helpTitle"));

                GUILayout.Space(5);

                if(p_list[i].text != "" && p_list[i].text != null)
                {
                    GUILayout.Label(p_list[i].text, GUI.skin.GetStyle("helpText"));
                    GUILayout.Space(5);
                }

                if(p_list[i].links != null)
                {
                    for(int c = 0; c < p_list[i].links.Length; c++)
                    {
                        // Links with an empty title or address get no button.
                        if( (p_list[i].links[c].title != "") &&
                            (p_list[i].links[c].address != "") &&
                            (GUILayout.Button(p_list[i].links[c].title, GUI.skin.GetStyle("helpLink"))) )
                        {
                            // Web players open the link through the page's window.open; other
                            // platforms use OpenURL.
                            switch(Application.platform)
                            {
                                case RuntimePlatform.OSXWebPlayer:
                                case RuntimePlatform.WindowsWebPlayer:
                                Application.ExternalCall("window.open", p_list[i].links[c].address);
                                break;
                                
                                default:
                                Application.OpenURL(p_list[i].links[c].address);
                                break;
                            }
                        }
                    }
                }

                GUILayout.EndVertical();

                GUILayout.Space(20);
            }
        }
    }

    public void ScreenListener(object p_sender, GlobalEvent p_evt)
    {
        switch(p_evt.name)
        {
            case "MOUSE_CLICK":
            // The cast throws if param is not a SOLVAZAMenuItems value. Values other than the four
            // help items leave the state as it is.
            SOLVAZAMenuItems evt = (SOLVAZAMenuItems)p_evt.param;
            switch(evt)
            {
                case SOLVAZAMenuItems.HELP_COMUNIDADES:
                this.state = HelpState.COMUNIDADES;
                // Switching pages scrolls back to the top.
                this.scrool = Vector2.zero;
                break;

                case SOLVAZAMenuItems.HELP_HOW_TO_PLAY:
                this.state = HelpState.COMOJOGAR;
                this.scrool = Vector2.zero;
                break;

                case SOLVAZAMenuItems.HELP_MULTIPLAYER:
                this.state = HelpState.MULTIPLAYER;
                this.scrool = Vector2.zero;
                break;

                case SOLVAZAMenuItems.HELP_RANKING:
                this.state = HelpState.RANKING;
                this.scrool = Vector2.zero;
                break;
            }
            break;
        }
    }

    public void Update()
    {
        GUI.skin = this.guiSkin;
        // The absolute difference gives a positive height whichever corner has the larger y.
        float height = Mathf.Abs(MenuManager.helpUpperLeftCorner.y - MenuManager.helpLowerRightCorner.y);

        // MenuManager corners are in bottom-up screen units, so y is flipped for GUI coordinates.
        Rect bgArea = new Rect(MenuManager.helpUpperLeftCorner.x, Screen.height - MenuManager.helpUpperLeftCorner.y,
                               MenuManager.helpLowerRightCorner.x - MenuManager.helpUpperLeftCorner.x, height);

        if (this.state != HelpState.NONE)
        {
            // The scroll area starts 5 units below the top of the background and is 5 units
            // shorter, so its bottom edge matches the background.
            Rect scrollArea = new Rect(bgArea.x, bgArea.y + 5, bgArea.width, bgArea.height - 5);
            GUILayout.BeginArea(scrollArea);
            // The returned offset is stored so that a drag on the scrollbar carries over to the
            // next frame instead of snapping back.
            this.scrool = GUILayout.BeginScrollView(this.scrool);

            switch (this.state)
            {
                case HelpState.COMOJOGAR:
                DrawList(this.howToPlay);
                break;

                case HelpState.COMUNIDADES:
                DrawList(this.comunidades);
                break;

                case HelpState.MULTIPLAYER:
                DrawList(this.multiplayer);
                break;

                case HelpState.RANKING:
                DrawList(this.ranking);
                break;
            }

            // The scroll view is closed before the area because layout groups must close in the
            // reverse order they were opened.
            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }
    }

    /// <summary>
    /// Does nothing; all drawing happens in Update.
    /// </summary>
    public void RealUpdate(float p_deltaTime)
    {        
    }

    #region IScreen Members

    /// <summary>
    /// Returns 0 whatever p_delay is.
    /// </summary>
    public float Hide(float p_delay)
    {
        return 0.0f;
    }

    /// <summary>
    /// Returns 0 whatever p_delay is, just like Hide.
    /// </summary>
    public float Show(float p_delay)
    {
        return 0.0f;
    }

    #endregion
}
