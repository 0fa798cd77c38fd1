/*
 * Menu screen identifiers, where MAIN_MENU is zero and is therefore the default.
 */
using UnityEngine;

public enum Screens {MAIN_MENU, MULTIPLAYER_MENU, OPTIONS_MENU, RANKING_MENU, HELP_MENU, CHAT_MENU}
