/*
 * Moves a camera rig toward a static target each physics step and turns it, on foot from look and
 * movement input, in a car to the car's heading. SetTarget picks the followed transform and the
 * camera offset. SetPositionAndRotation pins the camera to a fixed pose with rotation off until
 * Reset restores the original local pose.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
public class MyCamera : MonoBehaviour {
    public static Transform target;
    public float moveSpeed = 1f;
    [Range(0f,10f)]
    public float turnSpeed = 1.5f;
    public float turnSmoothing = 0.1f;
    public float tiltMax = 75f;
    public float tiltMin = 45f;

    static Transform t;
    static Transform camT;
    static Vector3 origPos;
    static Quaternion origRot;
    static float lookAngle;
    static bool noRotation;

    float x, y;
    float tiltAngle;

    void Awake () {
        t = transform;
        camT = Camera.main.transform;
        origPos = camT.localPosition;
        origRot = camT.localRotation;
	}

    void Start() {
        SetTarget(Player.t);
    }

	void FixedUpdate () {
        t.position = Vector3.Lerp(t.position, target.position, Time.deltaTime * moveSpeed);
        if (!noRotation) {
            if (Player.human.car != null) {
                HandleCarRotation();
            }
            else {
                // Two passes per step: the first applies the look axes and tilt, the second adds
                // Horizontal input to the yaw and eases tilt back to 0 while Vertical input is
                // held.
                HandleHumanRotation(false);
                HandleHumanRotation(true);
            }
        }
	}

    void HandleHumanRotation(bool basic = false) {
        x = CrossPlatformInputManager.GetAxis(basic ? "Horizontal" : "Mouse X");
        y = basic ? 0 : CrossPlatformInputManager.GetAxis("Mouse Y");

        lookAngle += x * turnSpeed;
        if (basic && CrossPlatformInputManager.GetAxis("Vertical") != 0) {
            tiltAngle = Mathf.Lerp(tiltAngle, 0, Time.deltaTime);
        }
        else {
            // Tilt is kept between -tiltMin and tiltMax, which is -45 to 75 degrees with the
            // defaults.
            tiltAngle = Mathf.Clamp(tiltAngle - y * turnSpeed, -tiltMin, tiltMax);
        }

        t.rotation = Quaternion.Lerp(t.rotation, Quaternion.Euler(tiltAngle, lookAngle, 0), turnSmoothing * Time.deltaTime);
    }

    void HandleCarRotation() {
        t.rotation = Quaternion.Lerp(t.rotation, Quaternion.Euler(0, target.rotation.eulerAngles.y, 0), Time.deltaTime * 5);
    }

    public static void SetTarget(Transform t) {
        target = t;
        lookAngle = t.eulerAngles.y;

        Transform pos = t.Find("CamPos");
        if(pos != null) {
            camT.localPosition = pos.localPosition;
        } else {
            // Without a CamPos child, EnterExit-tagged cars get a farther, higher offset than the
            // player does; lookAngle was already reset to the target's yaw above.
            camT.localPosition = t.CompareTag("EnterExit") ? new Vector3(0, 3, -16) : new Vector3(0, 2, -6.5f);
        }
    }

    public static void UpdateTarget() {
        SetTarget(target);
    }

    public static void SetPositionAndRotation(Vector3 pos,Quaternion rot) {
        t.rotation = Quaternion.identity;
        noRotation = true;
        camT.localPosition = pos;
        camT.localRotation = rot;
    }

    public static void Reset() {
        noRotation = false;
        camT.localPosition = origPos;
        camT.localRotation = origRot;
    }
}
