/*
 * Opens a web page once, the first time PosGuiLayers.IsLeftMouseUp(true) holds during OnGUI.
 */
using UnityEngine;

public class LaunchWebsite : MonoBehaviour {
    bool siteLaunched = false;

    void Start() {
    }

    void Update() {
    }

    void OnGUI() {
        if( PosGuiLayers.IsLeftMouseUp( true ) ) {
            if( !siteLaunched ) {
                // Latched before opening, so later clicks do nothing.
                siteLaunched = true;
                Application.OpenURL( "http://www.gamestudio.example/cognition" );
            }
        }
    }
}
