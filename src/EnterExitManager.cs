/*
 * Keeps a list of every enterable car, shows an enter/exit button while the player drives or
 * stands near one, and spawns traffic in waves. Cars tagged EnterExit are wrapped at Awake, and
 * traffic clones are wrapped as they are made. Every half second the button is hidden, then shown
 * again if the player is in a car or an enabled, active car is close. That car is kept in the
 * shared currentCar, which a click then enters.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class EnterExitManager : MonoBehaviour {
    /// <summary>
    /// Find returns the first match, so when several cars are in range the one added earliest wins.
    /// </summary>
    static List<EnterExitCar> cars = new List<EnterExitCar>();
    public static EnterExitCar currentCar;
    GameObject enter;
    Transform carsPool;
    Transform spawnPoints;

    void Awake() {
        GameObject[] carsGO = GameObject.FindGameObjectsWithTag("EnterExit");
        for (int i = 0; i < carsGO.Length; i++) {
            cars.Add(new EnterExitCar(carsGO[i]));
        }
        enter = GameObject.Find("EnterExitCar");
        enter.SetActive(false);
        carsPool = GameObject.Find("CarsPool").transform;
        spawnPoints = GameObject.Find("TrafficSpawnPoints").transform;
    }
	
	void Start () {
        // Whether to enter or exit depends on the player's car at click time; entering relies on
        // currentCar from the last Upd pass.
        enter.GetComponent<Button>().onClick.AddListener(delegate {
            if (Player.human.car != null) {
                DoExit();
            }
            else {
                DoEnter();
            }
            UI.ShowBanner();
        });
        StartCoroutine(Upd());
        StartCoroutine(GenerateTraffic());
    }

    /// <summary>
    /// Switches UI, camera and minimap to currentCar and hands its control from traffic AI to
    /// player input. It zeroes velocity and clears constraints, so a car frozen on Z by
    /// EnterExitCar can move.
    /// </summary>
    void DoEnter() {
        UI.SetControls(false, false, false);
        UI.carControls.SetActive(true);
        Player.human.EnterCar(null);
        MyCamera.SetTarget(currentCar.t);
        currentCar.vehicleInput.enabled = true;
        if (currentCar.trafficCar != null) {
            currentCar.trafficCar.enabled = false;
        }
        currentCar.carController.m_Topspeed = 100;
        currentCar.audio.enabled = true;
        currentCar.rb.velocity = Vector3.zero;
        currentCar.rb.constraints = RigidbodyConstraints.None;
        MiniMap.player = currentCar.t;
    }

    static void DoExit() {
        Player.human.LeaveCar();
    }

    /// <summary>
    /// Returns null when no car has that name.
    /// </summary>
    public static EnterExitCar GetByName(string name) {
        return cars.Find(el => el.t.name == name);
    }

    /// <summary>
    /// A car with this name must exist. Otherwise FindIndex gives -1 and the indexer throws.
    /// </summary>
    public static void SetByName(string name,bool v = false) {
        int i = cars.FindIndex(el => el.t.name == name);
        cars[i].disabled = v;
    }

    IEnumerator Upd() {
        WaitForSeconds wait = new WaitForSeconds(.5f);
        while (true) {
            if (enter.activeSelf) {
                enter.SetActive(false);
            }
            // Because of short-circuiting, currentCar is searched only while on foot. Inside a car
            // it keeps the entered car. The range is under 5 units.
            if (Player.human.car != null || ((currentCar = cars.Find(el => !el.disabled && el.go.activeSelf && Tools.getSqrDist(Player.t, el.t) < 25)) != null)) {
                enter.SetActive(true);
            }
            yield return wait;
        }
    }

    IEnumerator GenerateTraffic() {
        WaitForSeconds wait = new WaitForSeconds(7);
        int carsCount = 5;
        // With 3 spawn points, 15 clones are made at once under their points. Then every 7 s child
        // 0, 1, 2, 3 and 4 of each point is activated in turn, the last after 28 s. Pool indexes
        // come from Tools.Shuffle(5).
        for (int i = 0; i < spawnPoints.childCount; i++) {
            int[] rnd = Tools.Shuffle(carsCount);
            for (int j = 0; j < carsCount; j++) {
                GameObject car = Object.Instantiate(carsPool.GetChild(rnd[j]).gameObject, spawnPoints.GetChild(i).position, spawnPoints.GetChild(i).localRotation);
                car.transform.parent = spawnPoints.GetChild(i);
                cars.Add(new EnterExitCar(car));
            }
        }
        for (int i = 0; i < carsCount; i++) {
            for (int j = 0; j < spawnPoints.childCount; j++) {
                spawnPoints.GetChild(j).GetChild(i).gameObject.SetActive(true);
            }
            yield return wait;
        }
    }
}

public class EnterExitCar {
    public GameObject go;
    public Transform t;
    public Rigidbody rb;
    public CarController carController;
    public AudioSource audio;
    public VehicleInput vehicleInput;
    public TrafficCar trafficCar;

    public bool disabled;

    public EnterExitCar(GameObject go) {
        this.go = go;
        t = go.transform;
        rb = t.GetComponent<Rigidbody>();
        carController = t.GetComponent<CarController>();
        audio = t.GetComponent<AudioSource>();
        vehicleInput = t.GetComponent<VehicleInput>();
        trafficCar = t.GetComponent<TrafficCar>();
        // A car with no TrafficCar, or with a disabled one, is treated as parked: frozen on Z and
        // silent until DoEnter.
        if(trafficCar == null || (trafficCar != null && !trafficCar.enabled)) {
            rb.constraints = RigidbodyConstraints.FreezePositionZ;
            audio.enabled = false;
        }
    }
}
