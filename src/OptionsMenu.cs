/*
 * Implements the screen interface with empty update methods; Hide and Show return zero.
 */
using UnityEngine;

public class OptionsMenu : IScreen {

    public OptionsMenu(){
    }

    public void Update() {
    }

    public void RealUpdate( float p_deltaTime ) {
    }

    public float Hide( float p_delay ) {
        return 0.0f;
    }
    public float Show( float p_delay ) {
        return 0.0f;
    }
}
