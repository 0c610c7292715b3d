/*
 * Draws frame time and frames per second across the top strip of the screen, using a moving
 * average that moves ten percent toward each new frame delta.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;

    int w, h;
    Rect rect;
    GUIStyle style = new GUIStyle();

    void Start() {
        w = Screen.width;
        h = Screen.height;
        style.fontSize = h * 4 / 100;
        style.normal.textColor = Color.white;
        rect = new Rect(0, 0, w, h * 4 / 100);
    }

    void Update() {
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI() {
        GUI.Label(rect, string.Format("{0:0.0} ms ({1:0.} fps)", deltaTime * 1000.0f, 1.0f / deltaTime), style);
    }
}
