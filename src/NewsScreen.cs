/*
 * Downloads a news feed, keeps the items whose category matches the current language, and draws
 * them in a scrolling panel. The constructor starts the request in the LOADING state. RealUpdate
 * polls it and, once it finishes, either parses the reply with ReadNews or switches to ERROR, then
 * drops the request so it is handled only once. ReadNews builds NewsItem records through
 * RemoveHtmlTags and GetDate, and Update draws a message or the list for whichever state results.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NewsItem {
    /// <summary>
    /// Holds the dd/mm/yy text from GetDate; all fields stay null until ReadNews fills them, which
    /// DrawList allows for.
    /// </summary>
    public string date;
    public string title;
    public string text;

    public NewsItem() {

    }
}

public class NewsScreen : IScreen {

    private enum NewsState {
        LOADING,
        ERROR,
        READY
    }

    /// <summary>
    /// Kept between draws so the list keeps its scroll position.
    /// </summary>
    private Vector2 scrool;
    private GUISkin guiSkin;
    private WWW con;
    /// <summary>
    /// Null until a reply is parsed; it can be empty when no item matches the language, and that
    /// still counts as READY.
    /// </summary>
    private List <NewsItem> news;
    private string loadedNews;
    private NewsState state;

    public NewsScreen( GUISkin p_guiSkin ) {

        news = null;
        state = NewsState.LOADING;
        scrool = Vector2.zero;
        guiSkin = p_guiSkin;
        con = new WWW("http://gamenews.example/feed/");
    }

    public void Update() {

        GUI.skin = guiSkin;

        // For example, width 1000 and height 600 give x 580, y 180 and width 390, so the box ends
        // 30 px before the right edge and is 300 px tall.
        Rect newsBackground = new Rect(0.55f*Screen.width + 30,Screen.height*0.55f - 150, 0.45f*Screen.width - 60,300);

        GUI.Box(newsBackground,"",GUI.skin.GetStyle("window"));

        Rect newsWindow = new Rect(newsBackground.x + 5,newsBackground.y + 5,
                                   newsBackground.width - 10,newsBackground.height - 10);

        GUILayout.BeginArea(newsWindow);
        switch(state) {
            case NewsState.ERROR:
                GUILayout.Label(AllTexts.GetText("newsError"));
            break;
            case NewsState.LOADING:
                GUILayout.Label(AllTexts.GetText("newsLoading"));
            break;
            case NewsState.READY:
                scrool = GUILayout.BeginScrollView(scrool);
                DrawList(news);
                GUILayout.EndScrollView();
            break;
        }
        GUILayout.EndArea();
    }

    private void DrawList(List<NewsItem> p_list) {

        if(p_list != null) {
            for (int i = 0; i < p_list.Count; i++) {
                GUILayout.BeginVertical();
                if(p_list[i].title != "" && p_list[i].title != null) {
                    GUILayout.Label(p_list[i].date + " - " + p_list[i].title,GUI.skin.GetStyle("helpTitle"));
                }
                if (p_list[i].text != "" && p_list[i].text != null) {
                    GUILayout.Label(p_list[i].text, GUI.skin.GetStyle("helpText"));
                }
                GUILayout.EndVertical();
            }
        }
    }
    
    public void RealUpdate( float p_deltaTime ) {

        // Clearing con afterwards stops the same finished request from being handled again on
        // later calls.
        if(con != null && con.isDone) {
            
            if(con.error == null) {
                ReadNews(con.data);
            }
            else {
                state = NewsState.ERROR;
            }

            con.Dispose();
            con = null;
        }
    }

    private void ReadNews(string p_news) {

        if(p_news != null && p_news != "") {

            XML rootNews = new XML(p_news);

            if(rootNews != null) {

                news = new List<NewsItem>();
                XML itemNews = rootNews["item"];
                int newsSize = itemNews.Count;

                for(int i = 0; i < newsSize; i++) {

                    // Only items whose category equals the lowercased name of Config.LANGUAGE are
                    // kept.
                    if(itemNews[i]["category"].Text == Config.LANGUAGE.ToString().ToLower()) {

                        NewsItem item = new NewsItem();

                        item.title = RemoveHtmlTags(itemNews[i]["title"].Text, false);
                        item.text = RemoveHtmlTags(itemNews[i]["content:encoded"].Text, true);
                        item.date = GetDate(RemoveHtmlTags(itemNews[i]["pubDate"].Text, false));

                        news.Add(item);
                    }
                }

                state = NewsState.READY;
            }
            else {
                state = NewsState.ERROR;
            }
        }
        else {
            state = NewsState.ERROR;
        }
    }

    /// <summary>
    /// Takes space-separated tokens 1, 2 and 3 as day, three-letter English month and year, giving
    /// dd/mm/yy. For example, tokens 5, Mar and a four-digit year give 05/03/ plus the year's last
    /// two digits. An unknown month gives 00 in the middle, and null, empty or fewer than five
    /// tokens give 00/00/00.
    /// </summary>
    private string GetDate(string p_string) {

        string date = "";

        if(p_string != null && p_string != "") {
            string[] dateSplited = p_string.Split(' ');
            if(dateSplited.Length > 4) {
                if(dateSplited[1].Length == 1) {
                    date += "0";
                }
                date += dateSplited[1];
                date += "/";

                switch(dateSplited[2]) {
                    case "Jan":
                        date += "01";
                    break;

                    case "Feb":
                        date += "02";
                    break;

                    case "Mar":
                        date += "03";
                    break;

                    case "Apr":
                        date += "04";
                    break;

                    case "May":
                        date += "05";
                    break;

                    case "Jun":
                        date += "06";
                    break;

                    case "Jul":
                        date += "07";
                    break;

                    case "Aug":
                        date += "08";
                    break;

                    case "Sep":
                        date += "09";
                    break;

                    case "Oct":
                        date += "10";
                    break;

                    case "Nov":
                        date += "11";
                    break;

                    case "Dec":
                        date += "12";
                    break;

                    default:
                        date += "00";
                    break;
                }

                date += "/";

                // Only a four-digit year is cut to its last two digits; any other length gives 00.
                if(dateSplited[3].Length == 4) {
                    date += dateSplited[3].Remove(0,2);
                }
                else {
                    date += "00";
                }
            }
            else {
                date = "00/00/00";
            }
        }
        else {
            date = "00/00/00";
        }

        return date;
    }

    /// <summary>
    /// The replacements run before the scan because the scan would otherwise drop line-break and
    /// paragraph tags without leaving newlines. With p_addSpaces each paragraph start becomes a
    /// four-space indent, and an indent right before '-' is removed again so dash lines stay flush.
    /// </summary>
    public static string RemoveHtmlTags(string p_text,bool p_addSpaces)
    {
        string copy = p_text;

        copy = copy.Replace("<br />","\n");
        copy = copy.Replace("</p>","\n");
        copy = copy.Replace("&#8220;","\"");
        copy = copy.Replace("&#8221;","\"");

        if(p_addSpaces) {
            copy = copy.Replace("<p>","    ");
            copy = copy.Replace("    -","-");
        }

        string text = "";
        bool seekTag = true;

        // Drops everything from '<' through the next '>', so "a<b>c" gives "ac"; an unclosed '<'
        // drops the rest of the text.
        for(int i = 0; i < copy.Length; i++) {
            if(seekTag) {
                if(copy[i] != '<') {
                    text += copy[i];
                }
                else {
                    seekTag = false;
                }
            }
            else {
                if(copy[i] == '>') {
                    seekTag = true;
                }
            }
        }
        return text;
    }

    public float Hide( float p_delay ) {
        return 0.0f;
    }
    public float Show( float p_delay ) {
        return 0.0f;
    }


}
