using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

// Builds in code what the editor's Game scene holds, with the names that the scripts look up; the art is blank.
// The Start scene is not part of this project: it loads empty.
public static class GameScene {
    // the game opens on the Game scene, awake after its first frame
    public static void Open() {
        Player.buildScene = Build;
        Scenes.Load("Game");
        Player.Frame();
    }

    public static void Build(string sceneName) {
        if (sceneName != "Game") {
            return;
        }
        var camera = Make("Main Camera");
        var gm = camera.AddComponent<GameManager>();
        var sm = camera.AddComponent<ScreensManager>();
        var spawner = camera.AddComponent<BallSpawnManager>();
        var control = camera.AddComponent<ControlManager>();

        var audio = Make("Audio");
        foreach (var sound in new[] { "Goal1", "Goal2", "Trave", "NearMiss", "BallHit", "BallKick", "AngryMob" }) {
            Sound(sound, audio);
        }
        gm.extraballDing = Sound("ExtraBallDing", audio);
        gm.clickSfx = sm.clickSfx = Sound("Click", audio);
        sm.gameOverWhistle = Sound("Whistle", audio);
        sm.continueCountSfx = Sound("ContinueCount", audio);
        sm.coinsFalling = Sound("CoinsFalling", audio);
        control.kickAudio = Sound("Kick", audio);
        var coinDing = Sound("CoinDing", audio);
        gm.musicGroup = new AudioMixerGroup { audioMixer = new AudioMixer() };

        var canvas = Make("Canvas");
        var game = sm.gameScreen = Make("GameScreen", canvas);
        gm.scoreText = Text("Score", game);
        gm.gameplayCoinsText = Text("Coins", game);
        gm.gameTimeSlider = Make("TimerSlider", game);
        gm.gameTimeSlider.AddComponent<Slider>();
        gm.gameTimeSliderFill = Make("TimerFill", gm.gameTimeSlider);
        gm.gameTimeSliderFill.AddComponent<Image>();
        gm.extraBallText = Text("PlusScore", game).gameObject;
        sm.touchToKickText = Make("TouchToKick", game);

        var over = sm.gameOverScreen = Make("GameOverScreen", canvas);
        gm.gameOverScoreText = Text("GameOverScore", over);
        gm.gameOverBestScoreText = Text("GameOverBest", over);
        gm.coinsText = Text("GameOverCoins", over);
        sm.continueButton = Make("ContinueButton", over);
        sm.counterTimerBar = Make("CountdownBar", sm.continueButton);
        sm.gameOverText = Make("GameOverText", over);
        sm.watchAdButton = Make("WatchAdButton", over);
        sm.homeButton = Make("HomeButton", over);
        sm.likeUsButton = Make("LikeUsButton", over);
        sm.noAdsButton = Make("NoAdsButton", over);
        sm.storeBadge = Make("StoreBadge", over);
        sm.badgeNumber = Text("BadgeNumber", sm.storeBadge);

        sm.pleaseWaitScreen = Make("PleaseWaitScreen", canvas);
        sm.pleaseWaitScreen.AddComponent<PleaseWait>().threeDots = Text("ThreeDots", sm.pleaseWaitScreen);
        gm.pauseScreen = Make("PauseScreen", canvas);
        gm.pauseScreen.SetActive(false);

        gm.coin1 = Coin("Coin1", coinDing);
        gm.coin2 = Coin("Coin2", coinDing);
        gm.coin3 = Coin("Coin3", coinDing);
        gm.coin4 = Coin("Coin4", coinDing);
        var keeper = Make("Keeper");
        keeper.AddComponent<Keeper>();
        keeper.AddComponent<Collider2D>();
        foreach (var edge in new[] { "EdgeTop", "EdgeBottom", "EdgeBack", "EdgeNear", "EdgeGoal" }) {
            Make(edge).AddComponent<Collider2D>().isTrigger = true;
        }
        Make("PostsCollider").AddComponent<Collider2D>();
        Make("GameCenter").AddComponent<GameCenterConnect>();

        // balls are served from the right towards the goal on the left
        spawner.ballStartPosition = Make("BallStart").transform;
        spawner.ballStartPosition.position = new Vector3(6, 0, 0);
        spawner.ballDirection = Make("BallDirection").transform;
        spawner.ballDirection.localRotation = new Quaternion(0, 0, 0.7071068f, 0.7071068f);
        spawner.balls = new[] { Ball("Ball0"), Ball("Ball1") };
        control.kickStartPos = Make("Kicker").transform;
        control.kickStartPos.gameObject.AddComponent<SpriteRenderer>();
        control.players = new[] { Kick("Player0"), Kick("Player1") };
    }

    static GameObject Make(string name, GameObject parent = null) {
        var o = new GameObject(name);
        o.transform.parent = parent?.transform;
        Player.objects.Add(o);
        return o;
    }

    static AudioSource Sound(string name, GameObject audio) => Make(name, audio).AddComponent<AudioSource>();

    static Text Text(string name, GameObject parent) => Make(name, parent).AddComponent<Text>();

    static GameObject Coin(string name, AudioSource ding) {
        var coin = Make(name);
        coin.AddComponent<Coin>().collectCoinDing = ding;
        coin.AddComponent<Collider2D>().isTrigger = true;
        return coin;
    }

    // prefabs stay out of the scene until instantiated
    static GameObject Ball(string name) {
        var ball = new GameObject(name) { tag = "Ball" };
        ball.AddComponent<Ball>();
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<Collider2D>();
        return ball;
    }

    static GameObject Kick(string sprite) {
        var kick = new GameObject("Kick") { tag = "Jogador" };
        kick.AddComponent<Kick>().speed = 300;
        kick.AddComponent<Rigidbody2D>();
        kick.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };
        kick.AddComponent<Collider2D>();
        return kick;
    }
}
