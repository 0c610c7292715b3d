/*
 * Holds the mission index and completes missions: the index is raised, the reward is added and
 * reported, and a Mission Passed banner shows for five seconds. Load and Save map index and money
 * to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class Missions : MonoBehaviour {
    public static Missions self;
    /// <summary>
    /// Starting at -1 keeps MeetSteve, which waits for 0, idle until the index is set; Load gives 0
    /// when no key exists.
    /// </summary>
    public static int currentMission = -1;

    string completedText;
    WaitForSeconds wait = new WaitForSeconds(5);

    void Awake() {
        self = this;
        completedText = Tools.t("Миссия выполнена", "Mission Passed");
    }

    void Load() {
        currentMission = PlayerPrefs.GetInt("Mission");
        Player.money = PlayerPrefs.GetInt("Money");
    }

    void Save() {
        PlayerPrefs.SetInt("Mission", currentMission);
        PlayerPrefs.SetInt("Money", Player.money);
    }

    public void Complete(int money = 0) {
        UI.ShowBanner();
        StartCoroutine(MissionComplete(money));
        UI.bottomText.text = string.Empty;
        currentMission++;
        Player.AddMoney(money);
        AppMetrica.Instance.ReportEvent("Пройдена " + currentMission + " миссия");
    }

    IEnumerator MissionComplete(int money) {
        UI.missionCompletedText.text = completedText + "\n" + (money > 0 ? "<color=white>" + money + " $</color>" : "<color=white>" + Tools.t("УВАЖЕНИЕ +","RESPECT +") + "</color>");
        UI.missionCompletedText.enabled = true;
        yield return wait;
        UI.missionCompletedText.enabled = false;
    }
}
