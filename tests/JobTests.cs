using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// the scene, PlayerPrefs and Time are shared: one test at a time, each from a fresh Game scene
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests {
    readonly StringWriter printed = new StringWriter();

    public JobTests() {
        Console.SetOut(printed);
        Time.timeScale = 1;
        GameScene.Open();
    }

    static GameManager Gm => GameObject.Find("Main Camera").GetComponent<GameManager>();
    static ScreensManager Sm => GameObject.Find("Main Camera").GetComponent<ScreensManager>();
    static List<GameObject> Tagged(string tag) => Player.objects.Where(o => o.tag == tag).ToList();
    static bool Played(string sound) => GameObject.Find("Audio/" + sound).GetComponent<AudioSource>().isPlaying;
    static string PlusText => Gm.extraBallText.GetComponent<Text>().text;

    static void Do(params string[] lines) {
        foreach (var line in lines) {
            Assert.True(Host.Run(line), line);
        }
    }

    static void Goal() => Do("wait 2.1", "hit EdgeGoal");

    static void GameOver() {
        Goal();
        Do("wait 15");
        Assert.True(Gm.isGameOver);
    }

    [Fact]
    public void StartGame() {
        PlayerPrefs.SetInt("myActualPlayer", 1);
        Do("retry");
        Gm.musicGroup.audioMixer.GetFloat("MusicVolume", out float music);
        Assert.Equal(-30, music);
        Assert.All(new[] { Gm.coin1, Gm.coin2, Gm.coin3, Gm.coin4, Gm.extraBallText }, o => Assert.False(o.activeSelf));
        Assert.True(Sm.gameScreen.activeSelf);
        Assert.False(Sm.gameOverScreen.activeSelf || Sm.pleaseWaitScreen.activeSelf);
        Assert.Equal("Player1", GameObject.Find("Kicker").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Contains("app event: game_start", printed.ToString());
        PlayerPrefs.SetInt("myActualPlayer", 0);
    }

    [Fact]
    public void ServeBalls() {
        PlayerPrefs.SetInt("myActualBall", 1);
        Do("retry", "wait 2.1");
        var ball = Assert.Single(Tagged("Ball"));
        Assert.Equal("Ball1", ball.name);
        Assert.Equal(0.4f, ball.transform.localScale.x);
        Assert.Equal(6, ball.transform.position.x);
        var body = ball.GetComponent<Rigidbody2D>();
        Assert.InRange(-body.velocity.x, 0.75f, 1.2f);
        Assert.NotEqual(0, body.angularVelocity);
        Do("wait 2");
        Assert.Equal(2, Tagged("Ball").Count);
        Do("wait 8");
        Assert.DoesNotContain(ball, Player.objects);
        PlayerPrefs.SetInt("myActualBall", 0);
    }

    [Fact]
    public void Kick() {
        Do("touch", "touch");
        var kick = Assert.Single(Tagged("Jogador"));
        Assert.True(kick.GetComponent<Rigidbody2D>().velocity.y > 0);
        Assert.True(Played("Kick"));
        Assert.False(GameObject.Find("Kicker").GetComponent<SpriteRenderer>().enabled);
        Assert.False(Sm.touchToKickText.activeSelf);
        Do("wait 0.5");
        Assert.Empty(Tagged("Jogador"));
        Assert.True(GameObject.Find("Kicker").GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void Goal_ScoresOnceAndStartsTheTimer() {
        Do("wait 2.1");
        Assert.False(Gm.canRollGameTimer);
        Do("hit EdgeGoal", "hit EdgeGoal");
        Assert.Equal(1, Gm.score);
        Assert.Equal("+ 1", PlusText);
        Assert.True(Gm.extraBallText.activeSelf);
        Assert.True(Played("Goal1"));
        Assert.True(Gm.canRollGameTimer);
        Assert.Equal(0.07f, Gm.gameTimeMultiplier, 3);
        Do("wait 1", "hit EdgeGoal");
        Assert.Equal(1, Gm.score);
        Assert.True(Gm.gameTime < 1);
        Goal();
        Assert.Equal(1, Gm.gameTime, 2);
    }

    [Fact]
    public void GoalStreak_DoublesUpTo8() {
        Goal();
        Assert.False(Played("Goal2"));
        foreach (var (score, text) in new[] { (3, "Good! + 2"), (7, "Great! + 4"), (15, "Awesome!! + 8"), (23, "Awesome!! + 8") }) {
            Goal();
            Assert.Equal(score, Gm.score);
            Assert.Equal(text, PlusText);
        }
        Assert.True(Played("Goal2"));
    }

    [Theory]
    [InlineData("EdgeTop", null)]
    [InlineData("EdgeNear", "NearMiss")]
    [InlineData("PostsCollider", "Trave")]
    [InlineData("Keeper", "BallHit")]
    public void Misses_EndTheStreak(string target, string sound) {
        Goal();
        Do("wait 2.1", "hit " + target);
        Assert.False(Gm.isInArow);
        Assert.Equal(sound == null, Tagged("Ball").Count == 1);
        Assert.True(sound == null || Played(sound));
        Goal();
        Assert.Equal(2, Gm.score);
    }

    [Fact]
    public void Misses_KeeperSaveOfAStreakOf8PlaysTheNearMiss() {
        Goal();
        Goal();
        Goal();
        Do("wait 2.1", "hit Keeper");
        Assert.False(Played("NearMiss"));
        Goal();
        Goal();
        Goal();
        Goal();
        Do("wait 2.1", "hit Keeper");
        Assert.True(Played("NearMiss"));
    }

    [Fact]
    public void Misses_TheKickTouchingTheBallPlaysKickHit() {
        Do("wait 2.1", "touch", "hit Kick");
        Assert.True(Played("BallKick"));
    }

    [Fact]
    public void Serve_SkippedOnceWhenTheTimerRunsOut_NoServeOrKickAfterGameOver() {
        int frames = 1;
        for (; Tagged("Ball").Count == 0; frames++) {
            Player.Frame();
        }
        // the timer runs out on the frame of the next serve
        Gm.canRollGameTimer = true;
        Gm.gameTime = (frames - 0.5f) * 0.02f * Gm.gameTimeMultiplier;
        for (int i = 0; i < frames; i++) {
            Player.Frame();
        }
        Assert.True(Gm.isGameOver);
        Assert.True(GameObject.Find("Main Camera").GetComponent<BallSpawnManager>().hasCheckedExtraTime);
        Do("touch", "wait 3");
        Assert.Single(Tagged("Ball"));
        Assert.Empty(Tagged("Jogador"));
    }

    [Fact]
    public void Keeper_MovesBetweenItsBoundsAtSpeedsOf1To4() {
        var keeper = GameObject.Find("Keeper").transform;
        var ys = new List<float>();
        for (int i = 0; i < 1500; i++) {
            Player.Frame();
            ys.Add(keeper.localPosition.y);
        }
        Assert.InRange(ys.Min(), -2, -1.8f);
        Assert.InRange(ys.Max(), 1.8f, 2);
        var speeds = ys.Skip(150).Zip(ys.Skip(151), (a, b) => (int)Math.Round(Math.Abs(b - a) / 0.02f)).Distinct();
        Assert.All(speeds, s => Assert.InRange(s, 1, 4));
    }

    [Fact]
    public void Coins_AppearAndAreCollected() {
        Do("wait 3.9");
        Assert.False(Gm.hasCoinInField);
        Do("wait 8.2");
        var coin = Assert.Single(new[] { Gm.coin1, Gm.coin2, Gm.coin3, Gm.coin4 }, c => c.activeSelf);
        int money = Gm.Coins;
        Do("hit " + coin.name);
        Assert.Equal(money + 1, PlayerPrefs.GetInt("myMoney"));
        Assert.False(coin.activeSelf);
        Assert.True(Played("CoinDing"));
        Do("wait 12");
        Assert.True(Gm.hasCoinInField);
    }

    [Fact]
    public void TimerAndGameOver() {
        PlayerPrefs.SetInt("bestScore", 0);
        Goal();
        Do("wait 8");
        Assert.Equal(new Color32(44, 130, 201, 255), Gm.gameTimeSliderFill.GetComponent<Image>().color);
        Do("wait 1");
        Assert.Equal(new Color32(208, 14, 14, 255), Gm.gameTimeSliderFill.GetComponent<Image>().color);
        Assert.False(Gm.isGameOver);
        Do("wait 6");
        Assert.True(Gm.isGameOver);
        Assert.Equal(1, PlayerPrefs.GetInt("bestScore"));
        Assert.Equal("1", Gm.gameOverScoreText.text);
        Assert.Equal("1", Gm.gameOverBestScoreText.text);
        Assert.Contains("score 1 reported", printed.ToString());
        Assert.Contains("app event: game_end", printed.ToString());
        Assert.True(Sm.gameOverScreen.activeSelf);
        Assert.False(Sm.gameScreen.activeSelf);
    }

    [Fact]
    public void Timer_RunsOnlyAfterTheFirstGoalAndItsSpeedIsCapped() {
        Do("wait 5");
        Assert.Equal(1, Gm.gameTime);
        for (int i = 0; i < 6; i++) {
            Goal();
        }
        float cap = Gm.gameTimeMultiplier;
        Assert.InRange(cap, 0.15f, 0.17f);
        Goal();
        Assert.Equal(cap, Gm.gameTimeMultiplier);
    }

    [Fact]
    public void BestScore_SavedOnlyWhenBeaten() {
        PlayerPrefs.SetInt("bestScore", 5);
        GameOver();
        Assert.Equal(5, PlayerPrefs.GetInt("bestScore"));
        Assert.DoesNotContain("reported", printed.ToString());
    }

    [Fact]
    public void GameOverScreen_ContinueCountdown() {
        Goal();
        Do("wait 14.4");
        Assert.True(Gm.isGameOver);
        Assert.True(Played("Whistle") && Played("ContinueCount"));
        Assert.True(Sm.continueButton.activeSelf);
        Assert.False(Sm.gameOverText.activeSelf);
        Do("wait 1");
        Assert.InRange(Sm.counterTimerBar.transform.localScale.x, 0.4f, 0.7f);
        Do("wait 1.6");
        Assert.False(Sm.continueButton.activeSelf);
        Assert.True(Sm.gameOverText.activeSelf && Sm.homeButton.activeSelf && Sm.likeUsButton.activeSelf);
    }

    [Theory]
    [InlineData(99, null)]
    [InlineData(250, "2")]
    [InlineData(1500, "12")]
    public void GameOverScreen_StoreBadgeShowsCoinsPer100UpTo12(int coins, string badge) {
        PlayerPrefs.SetInt("myMoney", coins);
        GameOver();
        Assert.Equal(badge != null, Sm.storeBadge.activeSelf);
        Assert.Equal(badge ?? "", Sm.badgeNumber.text);
    }

    [Theory]
    [InlineData("finished", 25)]
    [InlineData("skipped", 0)]
    [InlineData("failed", 0)]
    public void RewardedAd(string outcome, int reward) {
        GameOver();
        int money = Gm.Coins;
        Do("ad " + outcome, "watch");
        Assert.Equal(money + reward, Gm.Coins);
        Gm.musicGroup.audioMixer.GetFloat("MusicVolume", out float volume);
        Assert.Equal(-30, volume);
        Assert.Equal(reward > 0, Played("CoinsFalling"));
        Assert.True(Sm.gameOverScreen.activeSelf && Sm.homeButton.activeSelf && Sm.likeUsButton.activeSelf);
        Assert.False(Sm.gameScreen.activeSelf || Sm.continueButton.activeSelf);
    }

    [Fact]
    public void Continue() {
        GameOver();
        Do("continue");
        Assert.False(Played("ContinueCount") || Gm.isGameOver || Sm.gameOverScreen.activeSelf);
        Assert.True(Sm.gameScreen.activeSelf);
        Assert.Equal(1, Gm.gameTime, 2);
        Assert.Equal(0.05f, Gm.gameTimeMultiplier);
        var ball = Tagged("Ball").LastOrDefault();
        Do("wait 3");
        Assert.False(Sm.gameOverScreen.activeSelf);
        Assert.NotSame(ball, Tagged("Ball").Last());
    }

    [Fact]
    public void Retry() {
        Goal();
        PlayerPrefs.SetInt("myMoney", 7);
        PlayerPrefs.SetInt("bestScore", 9);
        var old = Gm;
        Do("retry");
        Assert.NotSame(old, Gm);
        Assert.Equal(0, Gm.score);
        Assert.Equal(1, Gm.gameTime);
        Assert.Equal(7, PlayerPrefs.GetInt("myMoney"));
        Assert.Equal(9, PlayerPrefs.GetInt("bestScore"));
    }

    [Theory]
    [InlineData("", 5)]
    [InlineData("true", 0)]
    public void Home(string proVersion, int gameoverCount) {
        PlayerPrefs.SetString("isProVersion", proVersion);
        PlayerPrefs.SetInt("gameoverCount", 5);
        Do("home");
        PlayerPrefs.SetString("isProVersion", "");
        Assert.Equal("Start", SceneManager.GetActiveScene().name);
        Assert.Equal(gameoverCount, PlayerPrefs.GetInt("gameoverCount"));
        Assert.Null(GameObject.Find("GameCenter"));
        Assert.Null(GameObject.Find("Main Camera"));
    }

    [Fact]
    public void Store() {
        Do("store");
        Assert.Equal("Start", SceneManager.GetActiveScene().name);
        Assert.Equal("true", Scenes.getParam("showStore"));
    }

    [Fact]
    public void Pause() {
        Do("pause", "wait 3");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Gm.pauseScreen.activeSelf);
        Assert.Empty(Tagged("Ball"));
        Do("pause", "wait 2");
        Assert.False(Gm.pauseScreen.activeSelf);
        Assert.Single(Tagged("Ball"));
    }

    [Fact]
    public void Leaderboard() {
        Do("leaderboard");
        Assert.Contains("leaderboard opened", printed.ToString());
    }

    [Fact]
    public void PleaseWait() {
        Do("noads");
        var dots = Sm.pleaseWaitScreen.GetComponent<PleaseWait>().threeDots;
        Assert.Equal(".", dots.text);
        Do("wait 0.6");
        Assert.Equal(". .", dots.text);
        Do("wait 1");
        Assert.Equal(". . .", dots.text);
        Do("wait 28.5");
        Assert.False(Sm.pleaseWaitScreen.activeSelf);
        Assert.True(Sm.gameOverScreen.activeSelf);
    }

    [Fact]
    public void SceneParameters() {
        Scenes.Load("Game");
        Assert.Equal("", Scenes.getParam("showStore"));
        Scenes.Load("Start", new Dictionary<string, string> { ["a"] = "1" });
        Assert.Equal("1", Scenes.getParam("a"));
        Scenes.Load("Start", "a", "2");
        Scenes.setParam("a", "3");
        Scenes.setParam("b", "4");
        Assert.Equal(new Dictionary<string, string> { ["a"] = "3", ["b"] = "4" }, Scenes.getSceneParameters());
    }

    [Fact]
    public void GameCenterConnection_OneLivesOnAcrossLoads() {
        var first = GameObject.Find("GameCenter");
        Do("retry");
        Assert.Same(first, GameObject.Find("GameCenter"));
        Assert.Single(Player.objects, o => o.name == "GameCenter");
    }
}
