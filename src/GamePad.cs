/*
 * Swings a 3D gamepad between a left and a right position by tweening the parent's x rotation, the
 * arrow's z rotation and the emissive color. Move always switches to the other side, while
 * MoveToSide switches only when the requested side differs. Both share isMoving as a lock that
 * Timer clears after 2 or 1 seconds, and calls made while it is held are ignored.
 */
using UnityEngine;

public class GamePad : Button3D {

    public int numberGamePad;
    public GameObject parentGameObject;
    public TextMesh playerName;
    public TextMesh playerNameSombra;
    public bool isLeftSide;
    public GameObject arrow;
    private bool isMoving = false;
    private Color _colorButton;
    /// <summary>
    /// The setter stores the value and pushes it to the _Emissive color of the renderer's second
    /// material in one expression. The tweens below target this property by name.
    /// </summary>
    public Color colorButton
    {
        get {
            return _colorButton;
        }
        set
        {
            gameObject.renderer.materials[1].SetColor("_Emissive",_colorButton = value);
        }
    }

    public void Move(){
        if(!isMoving){
            isMoving = true;
            // The lock is released by name through Timer rather than at the tween's end, so it
            // lasts 2 seconds although the rotation takes 0.4.
            Timer.TimedAttrib(2.0f,this,"isMoving",false);
            if(isLeftSide){
                // Leaving the left side sets the x angle to 124.798124, arrow z to 180 and the
                // color to red; the else branch returns with 145, 0 and blue.
                Tween.Add(parentGameObject.transform,"localEulerAngles",new Vector3(124.798124f,parentGameObject.transform.localEulerAngles.y,parentGameObject.transform.localEulerAngles.z),0.4f,0.0f,Transition.InOutCubic);
                Tween.Add(arrow.transform,"localEulerAngles",new Vector3(arrow.transform.localEulerAngles.x,arrow.transform.localEulerAngles.y,180),0.4f,0.0f,Transition.OutCubic);
                Tween.Add(this,"colorButton",new Color(1,0,0,1),1.0f,Transition.OutCubic);
                isLeftSide = false;
            }
            else{
                Tween.Add(parentGameObject.transform,"localEulerAngles",new Vector3(145.0f,parentGameObject.transform.localEulerAngles.y,parentGameObject.transform.localEulerAngles.z),0.4f,0.0f,Transition.InOutCubic);
                Tween.Add(arrow.transform,"localEulerAngles",new Vector3(arrow.transform.localEulerAngles.x,arrow.transform.localEulerAngles.y,0),0.4f,0.0f,Transition.OutCubic);
                Tween.Add(this,"colorButton",new Color(0,0,1,1),1.0f,Transition.OutCubic);
                isLeftSide = true;
            }
        }
    }

    public void MoveToSide(bool left){
        if(!isMoving){
            isMoving = true;
            Timer.TimedAttrib(1.0f,this,"isMoving",false);
            // Requesting the side already held still takes the lock for 1 second but tweens
            // nothing.
            if(left == false && isLeftSide){
                Tween.Add(parentGameObject.transform,"localEulerAngles",new Vector3(124.798124f,parentGameObject.transform.localEulerAngles.y,parentGameObject.transform.localEulerAngles.z),0.3f,0.0f,Transition.InOutCubic);
                Tween.Add(arrow.transform,"localEulerAngles",new Vector3(arrow.transform.localEulerAngles.x,arrow.transform.localEulerAngles.y,180),0.3f,0.0f,Transition.OutCubic);
                Tween.Add(this,"colorButton",new Color(1,0,0,1),1.0f,Transition.OutCubic);
                isLeftSide = false;
            }else if(left == true && isLeftSide == false){
                Tween.Add(parentGameObject.transform,"localEulerAngles",new Vector3(145.0f,parentGameObject.transform.localEulerAngles.y,parentGameObject.transform.localEulerAngles.z),0.3f,0.0f,Transition.InOutCubic);
                Tween.Add(arrow.transform,"localEulerAngles",new Vector3(arrow.transform.localEulerAngles.x,arrow.transform.localEulerAngles.y,0),0.3f,0.0f,Transition.OutCubic);
                Tween.Add(this,"colorButton",new Color(0,0,1,1),1.0f,Transition.OutCubic);
                isLeftSide = true;
            }
        }
    }
}
