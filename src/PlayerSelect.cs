/*
 * Plain per-player record. The constructor gives every instance its own GamePad on a fresh
 * GameObject and a four-entry playersControl array with every entry false.
 */
using UnityEngine;

public class PlayerSelect
{
    public int ID;
    public string name;
    public ConnectionType connectionType;
    public PlayerType playerType;
    public GamePad myGamePad;

    public int mainCharacterSlot;
    public int currentCharacterSlot;
    
    public bool endChoose;


    public bool[] playersControl;
    public PlayerSelect(){
            myGamePad = new GameObject().AddComponent<GamePad>();
            playersControl = new bool[4];
            playersControl[0] = false; 
            playersControl[1] = false;
            playersControl[2] = false; 
            playersControl[3] = false;
    }
}
