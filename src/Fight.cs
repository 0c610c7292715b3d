/*
 * Shows a health indicator starting at 170 and drains it by 0.1 every tenth of a second, about one
 * point per second, stopping once it reaches zero.
 */
using UnityEngine;
using System.Collections;

public class Fight : MonoBehaviour {
    Transform car;
    float health = 170;

    WaitForSeconds wait = new WaitForSeconds(0.1f);

    void Start () {
        car = GameObject.Find("Old").transform;
        UI.SetIndicator(health);
        UI.ShowIndicator(true);
        StartCoroutine(ReduceHealth());
	}

    void ProcessCollision() {
        UI.SetIndicator(health);
        if (health <= 0) {
            Debug.Log("Dead");
        }
    }

    IEnumerator ReduceHealth() {
        while (health > 0) {
            health -= 0.1f;
            UI.SetIndicator(health);
            yield return wait;
        }
    }
}
