using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The touch stick in the lower left. The touch's offset from its centre, over movementRange, sets the
/// Horizontal and Vertical axes; letting go, or hiding the stick, zeroes them.
/// </summary>
public class SimpleJoystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {
    public float movementRange = 40;

    public void OnPointerDown(PointerEventData eventData) {
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData) {
        Vector2 axes = Vector2.ClampMagnitude((eventData.position - (Vector2)transform.position) / movementRange, 1);
        CrossPlatformInputManager.SetAxis("Horizontal", axes.x);
        CrossPlatformInputManager.SetAxis("Vertical", axes.y);
    }

    public void OnPointerUp(PointerEventData eventData) {
        CrossPlatformInputManager.SetAxis("Horizontal", 0);
        CrossPlatformInputManager.SetAxis("Vertical", 0);
    }

    public void SetActive(bool v, bool dialog = false) {
        gameObject.SetActive(v);
        if (!v) {
            OnPointerUp(null);
        }
    }
}
