/*
 * Shared static helpers. Player exposes the player's transform, object, Human and money through
 * statics set in Awake. Tools offers squared distances, a Russian-or-English text picker fixed
 * once from the system language, a behind check and a shuffled index array.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour {
	public static Transform t;
	public static GameObject go;
	public static Human human;
	public static int money;

	void Awake() {
		t = transform;
		go = gameObject;
		human = t.GetComponent<Human>();
	}

	public static void AddMoney(int _money) {
		// A negative amount spends money; the HUD money text refreshes on every call.
		money += _money;
		UI.UpdateMoney();
	}
}

public class Tools : MonoBehaviour {
	static readonly bool rusLang = Application.systemLanguage == SystemLanguage.Russian;

	public static float getSqrDist(Transform from, Transform to) {
		return (from.position - to.position).sqrMagnitude;
	}

	public static float getSqrDistPos(Vector3 from, Vector3 to) {
		return (from - to).sqrMagnitude;
    }

	public static string t(string rus, string eng) {
		return rusLang ? rus : eng;
	}

	public static bool IsBack(Transform t, Vector3 point, float range = 0) {
		// With range 0, a point exactly to the side gives a dot product of 0 and is not counted as
		// behind.
		return Vector3.Dot(t.forward, point - t.position) < range;
	}

	public static int[] Shuffle(int length) {
		int[] nums = new int[length];
		for (int i = 0; i < length; i++) {
			nums[i] = i;
		}
		for (int i = 0; i < nums.Length; i++) {
			int tmp = nums[i];
			// Swaps each slot with a random one at or after it, so Shuffle(3) returns one of the
			// six orders of 0, 1 and 2.
			int rand = Random.Range(i, nums.Length);
			nums[i] = nums[rand];
			nums[rand] = tmp;
		}
		return nums;
    }
}
