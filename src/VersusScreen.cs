/*
 * Fills the versus screen with the stage's court texture and the four characters' names and nicks,
 * and holds the idle animation on one frame. On INITIALIZATIONS_DONE it enables the AutoDestroy
 * component. The next Update then disables this component.
 */
using UnityEngine;

public class VersusScreen : MonoBehaviour
{
	public Text3D[] names, nicks;
	public Material material;
	public Texture2D[] quadras;
	public AutoDestroy destroyVersus;
					 
	
	// Use this for initialization
	void Start () {
		material.mainTexture = quadras[(int)SelectionScreenManager.choosedStage];
		
		animation.Play("idle");
		for(int i = 0; i < 4; i++)
		{
			string name = Game.charNames[Game.selectedPlayers[i].character];
			names[i].dropShadow.text = name;
			names[i].textMesh.text = name;
			
			name = Game.clients[i].userNick.ToString();
			nicks[i].dropShadow.text = name;
			nicks[i].textMesh.text = name;
		}
		EventManager.AddListener(EventListener, "GAME");
	}
	
	void EventListener(object sender, GlobalEvent ev)
	{
		switch(ev.name)
		{
			case "INITIALIZATIONS_DONE":
			animation.Play("idle");
			destroyVersus.enabled = true;
			break;
	    }
	}
	
	// Update is called once per frame
	void Update () {
		if(destroyVersus.enabled)
			enabled = false;
	
		// Re-set every frame so the idle clip stays frozen near its start.
		animation["idle"].normalizedTime = 0.01f;
	}
}
