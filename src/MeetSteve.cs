/*
 * Runs the first mission as one coroutine once the mission index reaches 0: a phone call, a walk
 * to meet a character, a conversation, following him to a car, both getting in, and a drive to a
 * trigger. Each stage either queues phrases in Dialog, starts it and waits on Dialog.ended, or
 * waits on a distance or flag condition that WaitUntil checks every frame. UI, minimap markers and
 * the bottom text are switched between stages, and Missions.Complete ends the mission with a
 * reward of 1000.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using System.Collections;

public class MeetSteve : MonoBehaviour {
    public Transform car;
    BoxCollider benchCollider;
    Transform icons;
    Transform icon;

    Human steve;

    bool started;
    bool finished;

    WaitForEndOfFrame wait = new WaitForEndOfFrame();

    /// <summary>
    /// The car and Steve stay hidden until the phone call has finished.
    /// </summary>
    void Start() {
        steve = GameObject.Find("Steve").GetComponentInChildren<Human>();
        icons = GameObject.Find("1Icons").transform;
        car.gameObject.SetActive(false);
        steve.SetActive(false);
    }

    void Update() {
        // started keeps the cutscene from launching again on later frames while the mission index
        // is still 0.
        if (!started && Missions.currentMission == 0) {
            StartCoroutine(CutScene());
            started = true;
        }
    }

    IEnumerator CutScene() {
        UI.phoneButtonGO.SetActive(true);
        // The click only queues the call and starts it; StartCall also hides the phone button,
        // while the coroutine waits below.
        UI.phoneButton.onClick.AddListener(delegate {
            Dialog.AddPhrase(Tools.t("<color=yellow>Алло</color>", "<color=yellow>Hello</color>"));
            Dialog.AddPhrase(Tools.t("Привет дружище, это Стив, есть минута?", "Hi buddy, it's Steve. Can you talk?"));
            Dialog.AddPhrase(Tools.t("<color=yellow>Да, слушаю тебя, Стив, есть новости?</color>", "<color=yellow>Hi Steve. Yes, i'm listening to you, do you have any news?</color>"));
            Dialog.AddPhrase(Tools.t("Ничего особенного, но появилась возможность немного заработать", "Nothing special, but we have the opportunity to make some money"));
            Dialog.AddPhrase(Tools.t("Не хочешь подъехать ко мне? Там все и обсудим", "Do you want to come and talk about that?"));
            Dialog.AddPhrase(Tools.t("<color=yellow>Да, конечно</color>", "<color=yellow>Yes, of course</color>"));
            Dialog.AddPhrase(Tools.t("Жду тебя в парке возле моего дома", "I'll wait for you in the park near my block of flats"));
            Dialog.AddPhrase(Tools.t("<color=yellow>Хорошо, скоро буду</color>", "<color=yellow>Okay, I'll be there soon</color>"));
            Dialog.self.StartCall();
        });

        // Dialog.ended is true only briefly after the last line, so it must be polled every frame,
        // which WaitUntil does.
        yield return new WaitUntil(() => Dialog.ended);

        car.gameObject.SetActive(true);
        steve.SetActive(true);

        MiniMap.AddMarker(steve.t, "S", Color.white);
        UI.bottomText.text = Tools.t("Встретьтесь со <color=yellow>Стивом</color> в парке", "Meet <color=yellow>Steve</color> in the park");
        yield return new WaitForSeconds(4);
        UI.self.ShowHelp(Tools.t("Направляйтесь к иконке 'S' на миникарте, чтобы встретиться со Стивом", "Follow the 'S' icon on radar to meet Steve"));

        // Waits until the player is within 2 units of Steve.
        yield return new WaitUntil(() => Tools.getSqrDist(steve.t, Player.human.t) < 4);

        UI.Show(false);

        // Steve is turned to face the player before the conversation, using the direction from him
        // to the player.
        steve.t.rotation = Quaternion.LookRotation(Player.t.position - steve.t.position);

        Dialog.AddPhrase(Tools.t("Привет, дружище! Тебе все еще нужны деньги?", "Hi buddy! Do you still need money?"));

        // The emotion and speaker arguments are stored in each DialogPhrase; lines without them
        // default to Neutral and no speaker.
        Dialog.AddPhrase(Tools.t("<color=yellow>Ты же знаешь, деньги нужны всегда. Есть дело?</color>", "<color=yellow>I always need money, you know</color>"), emotions.Talking);

        Dialog.AddPhrase(Tools.t("Помнишь тот итальянский ресторанчик на мейн стрит?", "Do you remember that italian restaurant on the main street?"), emotions.Acknowledging);
        Dialog.AddPhrase(Tools.t("Возле него уже целую неделю стоит дорогая спортивная тачка", "Some very expensive sport car has stood for a week near that"));
        Dialog.AddPhrase(Tools.t("Такое ощущение, что о ней забыли", "It looks like somebody forgot about that car"), emotions.HandsForwardGesture, steve);
        Dialog.AddPhrase(Tools.t("Думаю, если мы ее заберем, никто даже не хватится. Ты в деле?", "I think if we steal it nobody will look for it, you in?"));


        Dialog.AddPhrase(Tools.t("<color=yellow>Мутная тема… А что если это тачка одного из боссов?</color>", "<color=yellow>It's kind of cloudy… What if it belongs to one of the mafia bosses?</color>"), emotions.HeadGesture);

        Dialog.AddPhrase(Tools.t("Если бы это была тачка одного из боссов, вряд ли бы он так ее кинул. Смекаешь о чем я?", "If it was true, he wouldn't leave it like that, know what I mean?"));

        Dialog.AddPhrase(Tools.t("<color=yellow>Допустим… Ладно, куда ее повезем?</color>", "<color=yellow>Let's say... Where are we going to take it?</color>"), emotions.Acknowledging);

        Dialog.AddPhrase(Tools.t("На склады, я там договорился с одним парнем. Его зовут Лео.", "To the warehouses, I made a deal with one guy there. His name's Leo"), emotions.LookAwayGesture, steve);
        Dialog.AddPhrase(Tools.t("Погнали, тут недалеко", "Go, it isn't far away"));

        Dialog.self.StartDialog();

        yield return new WaitUntil(() => Dialog.ended);
        UI.ShowBanner();

        // The S marker is replaced by a green point on Steve, who now leads the way to the car.
        MiniMap.RemoveMarker(steve.t);
        UI.Show(true);

        steve.SetTarget(car, 3, false);
        MiniMap.AddMarker(steve.t, "Point", Color.green);
        UI.bottomText.text = Tools.t("Следуйте за <color=yellow>Стивом</color>", "Follow <color=yellow>Steve</color>");

        // Continues once Steve has reached the car and the player is either within 2 of Steve or
        // within 10 of the car.
        yield return new WaitUntil(() => steve.reachTarget && (Tools.getSqrDist(steve.t, Player.t) < 4 || Tools.getSqrDist(car, Player.t) < 100));

        UI.Show(false);

        Dialog.AddPhrase(Tools.t("Вскрываем и поехали?","Crack and go?"));
        Dialog.self.StartDialog();

        yield return new WaitUntil(() => Dialog.ended);
        UI.Show(true);
        UI.ShowMarker(car);
        MiniMap.RemoveMarker(steve.t);

        UI.bottomText.text = Tools.t("Сядьте в <color=yellow>машину</color>", "Get in the <color=yellow>car</color>");
        // Both Steve and the player must report the car's name through CarHasName before the drive
        // stage begins.
        steve.SetTarget(car, 0.5f, false, 3f, 0f);

        yield return new WaitUntil(() => steve.CarHasName(car.name) && Player.human.CarHasName(car.name));

        icon = icons.GetChild(1);
        icon.gameObject.SetActive(true);
        // Child 1 of the icons holds the destination trigger; its callback only sets finished,
        // which the wait below polls.
        icon.GetComponent<Trigger>().onTrigger += delegate { finished = true; };

        MiniMap.AddMarker(icon, "Point", Color.yellow);
        UI.ShowMarker(null);
        UI.bottomText.text = Tools.t("Отвезите машину на склады","Drive the car to the warehouse");

        yield return new WaitUntil(() => finished);
        // The black screen covers the two-second gap before the banner and Missions.Complete,
        // which pays 1000.
        UI.ShowBlackScreen(true);

        yield return new WaitForSeconds(2);
        UI.ShowBanner();
        UI.ShowBlackScreen(false);

        // Complete raises currentMission past 0, so the check in Update no longer matches.
        Missions.self.Complete(1000);
    }
}
