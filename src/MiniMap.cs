using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The radar. Each marker is an icon placed every frame at its target's offset from player, one unit
/// a metre, north up. player starts as the player and follows the car it drives.
/// </summary>
public class MiniMap : MonoBehaviour {
    public static Transform player;
    static MiniMap self;
    static Dictionary<Transform, RectTransform> markers = new Dictionary<Transform, RectTransform>();

    void Awake() {
        self = this;
    }

    void Start() {
        player = Player.t;
    }

    void Update() {
        foreach (KeyValuePair<Transform, RectTransform> marker in markers) {
            Vector3 offset = marker.Key.position - player.position;
            marker.Value.anchoredPosition = new Vector2(offset.x, offset.z);
        }
    }

    public static void AddMarker(Transform target, string icon, Color color) {
        GameObject go = new GameObject(icon, typeof(RectTransform));
        go.transform.SetParent(self.transform);
        go.AddComponent<Image>().color = color;
        markers[target] = (RectTransform)go.transform;
    }

    public static void RemoveMarker(Transform target) {
        RectTransform marker;
        if (markers.TryGetValue(target, out marker)) {
            Destroy(marker.gameObject);
            markers.Remove(target);
        }
    }

    public static void Show(bool v) {
        self.gameObject.SetActive(v);
    }
}
