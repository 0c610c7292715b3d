/*
 * Plays queued lines one after another in the bottom text field, four seconds each, then raises a
 * static ended flag for callers to poll. Phrases are collected in a static list through AddPhrase
 * before a dialog starts, and StartCall first shows a phone on the player for four seconds. After
 * the last line the list is cleared and ended is reset, so ended is true only during one short
 * wait.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Dialog : MonoBehaviour {
    public static Dialog self;
    public static bool ended;

    static List<DialogPhrase> phrases = new List<DialogPhrase>();

    WaitForSeconds wait = new WaitForSeconds(4);
    WaitForSeconds wait2 = new WaitForSeconds(0.1f);

    void Awake() {
        self = this;
    }
    
    public void StartDialog(){
        StartCoroutine(ShowDialog());
    }

    public void StartCall() {
        UI.phoneButtonGO.SetActive(false);
        StartCoroutine(Call());
    }

    IEnumerator ShowDialog(bool phone = false) {
        // The extra pass after the last phrase runs the ending branch: with 3 phrases, i = 3
        // clears the text, sets ended, waits 0.1 s, and the loop ends.
        for (int i = 0; i < phrases.Count + 1; i++) {
            if (i < phrases.Count) {
                UI.bottomText.text = phrases[i].phrase;
            }
            else {
                ended = true;
                UI.bottomText.text = string.Empty;
                if (phone) {
                    Player.human.anim.SetInteger("Action", 0);
                    Player.human.wm.weaponRoot.Find("Phone").gameObject.SetActive(false);
                }
            }
            yield return i < phrases.Count ? wait : wait2;
        }
        phrases.Clear();
        ended = false;
    }
    
    IEnumerator Call() {
        Player.human.wm.weaponRoot.Find("Phone").gameObject.SetActive(true);
        Player.human.anim.SetInteger("Action", 1);
        yield return wait;
        StartCoroutine(ShowDialog(true));
    }

    public static void AddPhrase(string phrase,emotions emotion = emotions.Neutral, Human human = null) {
        phrases.Add(new DialogPhrase(phrase, emotion, human));
    }
}

public struct DialogPhrase {
    public string phrase;
    public Human human;
    public emotions emotion;

    public DialogPhrase(string phrase, emotions emotion, Human human) {
        this.phrase = phrase;
        this.human = human;
        this.emotion = emotion;
    }
}

public enum emotions {
    Neutral,
    Talking,
    Acknowledging,
    HandsForwardGesture,
    HeadGesture,
    LookAwayGesture
}
