/*
 * Shows a text tooltip and its fundo only after hovering has lasted more than 0.8 seconds, and
 * keeps it turned toward the main camera. Start caches the renderer, transform and camera, so it
 * must run before ManualRefresh. ManualRefresh adds Time.deltaTime, so the delay is only right
 * when it is called once per frame.
 */
using UnityEngine;

public class TextMeshToolTip : MonoBehaviour
{
    private Renderer thisTextMeshRenderer;
    private Transform thisTransform;
    private Transform mainCamera;
    private float timerToShow;
    public Renderer fundo;

    public void Start()
    {
        thisTextMeshRenderer = gameObject.renderer;
        thisTransform = transform;
        mainCamera = Camera.mainCamera.transform;
    }

    public void ManualRefresh(bool isOver)
    {
        if (isOver)
        {
            timerToShow += Time.deltaTime;
        }
        else
        {
            timerToShow = 0.0f;
        }

        if (timerToShow > 0.8f)
        {
            if ( thisTextMeshRenderer != null) {
                thisTextMeshRenderer.enabled = true;
            }
            if (fundo) {
                fundo.enabled = true;
            }
        }
        else
        {
            if ( thisTextMeshRenderer != null) {
                thisTextMeshRenderer.enabled = false;
            }
            if (fundo) {
                fundo.enabled = false;
            }
        }

        thisTransform.LookAt(mainCamera.position);
        // LookAt points the forward axis at the camera, and the 180-degree turn around Y then
        // reverses that facing.
        thisTransform.Rotate(new Vector3(0, 180, 0));
    }
}
