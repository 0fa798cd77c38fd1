/*
 * Implements IScreen with empty members only; Hide and Show just return 0.
 */
using UnityEngine;

public class MainMenu : IScreen
{
    public MainMenu()
    {
    }

    public float Hide(float p_delay)
    {
        return 0;
    }

    public float Show(float p_delay)
    {
        return 0;
    }

    public void Update()
    {

    }

    public void RealUpdate(float p_deltaTime)
    {

    }

}
