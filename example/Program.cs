using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: loads the Game scene, runs Unity's player loop in frames of 0.02 s of game time,
// and takes the player's touches, the ball's contacts and button presses as typed lines.
public static class Host {
    const string Usage = "usage: wait SECONDS | touch | hit NAME | ad finished|skipped|failed"
        + " | pause | continue | retry | home | store | watch | leaderboard | noads | play (in the Start scene)";

    public static void Main() {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        GameScene.Open();
        Console.WriteLine(Status());
        string line;
        while ((line = Console.ReadLine()) != null) {
            Console.WriteLine(Run(line) ? Status() : Usage);
        }
    }

    // one host event, then a frame; false for a line it can't read
    public static bool Run(string line) {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var camera = GameObject.Find("Main Camera");
        var gm = camera?.GetComponent<GameManager>();
        var sm = camera?.GetComponent<ScreensManager>();
        var ball = Player.objects.LastOrDefault(o => o.tag == "Ball");
        var target = words.Length == 2 ? Player.objects.LastOrDefault(o => o.name == words[1] && o.activeInHierarchy) : null;
        float seconds = 0;
        ShowResult result = 0;
        switch (words.Length == 0 ? "" : words[0]) {
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds):
                for (int i = 0; i < Math.Round(seconds / 0.02f); i++) {
                    Player.Frame();
                }
                return true;
            case "touch" when words.Length == 1:
                Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
                Player.Frame();
                Input.touches = new Touch[0];
                return true;
            case "hit" when ball != null && target != null:
                Player.Contact(ball, target);
                break;
            case "ad" when words.Length == 2 && Enum.TryParse(words[1], true, out result):
                Advertisement.nextResult = result;
                break;
            case "play" when gm == null:
                Scenes.Load("Game");
                break;
            case "pause" when gm != null:
                gm.Pause();
                break;
            case "continue" when gm != null:
                gm.Continue();
                break;
            case "retry" when gm != null:
                gm.Reset();
                break;
            case "home" when gm != null:
                gm.Home();
                break;
            case "store" when sm != null:
                sm.GoToStore();
                break;
            case "watch" when sm != null:
                sm.ShowRewardedAd();
                break;
            case "leaderboard" when sm != null:
                sm.OpenGameCenter();
                break;
            case "noads" when sm != null:
                sm.pleaseWaitScreen.SetActive(true);
                break;
            default:
                return false;
        }
        Player.Frame();
        return true;
    }

    // the scene and its parameters; in the Game scene the score, the saved values, the timer, the streak,
    // the music volume, the keeper and what is shown, with its text
    public static string Status() {
        var status = SceneManager.GetActiveScene().name;
        var parameters = Scenes.getSceneParameters();
        if (parameters != null) {
            status += string.Concat(parameters.Select(p => $" {p.Key}={p.Value}"));
        }
        var gm = GameObject.Find("Main Camera")?.GetComponent<GameManager>();
        if (gm == null) {
            return status;
        }
        gm.musicGroup.audioMixer.GetFloat("MusicVolume", out float music);
        status += $" | score {gm.score} best {PlayerPrefs.GetInt("bestScore")} coins {gm.Coins}"
            + $" timer {gm.gameTime:0.00} x{gm.gameTimeMultiplier:0.00} streak {gm.inARowCount} music {music}"
            + $" keeper {GameObject.Find("Keeper").transform.localPosition.y:0.00}{(Time.timeScale == 0 ? " paused" : "")} |";
        foreach (var o in Player.objects.Where(Shown)) {
            var text = o.GetComponent<Text>();
            var sprite = o.GetComponent<SpriteRenderer>();
            var image = o.GetComponent<Image>();
            status += " " + o.name + (text != null ? $" \"{text.text}\"" : "") + (image != null ? " " + image.color : "")
                + (sprite != null ? $" ({(sprite.enabled ? sprite.sprite?.name : "hidden")})" : "")
                + (o.name == "CountdownBar" ? $" {o.transform.localScale.x:0.00}" : "");
        }
        return status;
    }

    // what the scripts show, hide or serve: the screens and their parts, the coins, the kicker, balls and kick shots
    static bool Shown(GameObject o) => o.activeInHierarchy && (o.transform.parent != null && o.transform.parent.gameObject.name != "Audio"
        || o.tag != "Untagged" || o.GetComponent<Coin>() != null || o.GetComponent<SpriteRenderer>() != null);
}
