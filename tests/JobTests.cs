using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the game, run in the scene that example/ builds.</summary>
public class JobTests : GameTest
{
    private static Vector3 OnCurve(PipeScript pipe, float degrees)
    {
        float u = degrees * Mathf.Deg2Rad;
        return pipe.transform.position + pipe.transform.rotation * new Vector3(pipe.CurveRadius * MathF.Sin(u), pipe.CurveRadius * MathF.Cos(u));
    }

    private static Vector3 Tangent(PipeScript pipe, float degrees)
    {
        float u = degrees * Mathf.Deg2Rad;
        return pipe.transform.rotation * new Vector3(MathF.Cos(u), -MathF.Sin(u));
    }

    [Fact]
    public void Track_PiecesChainIntoOneTubeThatThePlayerRidesAndTheOneBehindIsRecycled()
    {
        PipeScript first = Pipes[0];
        Run(4.5f);

        Assert.Equal(2, S.Pipes.pipe_generate_count_);
        Assert.Equal(20, S.Player.DitanceTraveled);
        PipeScript[] pipes = Pipes;
        Assert.Same(first, pipes[3]);
        for (int i = 0; i + 1 < pipes.Length; i++)
        {
            Near(OnCurve(pipes[i], pipes[i].CurveAngle), OnCurve(pipes[i + 1], 0), 1e-2f);
            Near(Tangent(pipes[i], pipes[i].CurveAngle), Tangent(pipes[i + 1], 0), 1e-2f);
        }
        Near(Vector3.zero, OnCurve(pipes[1], S.Pipes.transform.localEulerAngles.z), 1e-2f);
    }

    [Fact]
    public void KeyboardSteering_TurnsTheAvatarRoundTheTubeFasterWithAcceleration()
    {
        Transform rotater = S.Player.transform.GetChild(0);
        Input.SetAxis("Horizontal", -1);
        Run(1);
        Assert.InRange(Roll(rotater), 269, 271);

        Input.SetAxis("Horizontal", 1);
        S.Level.GameStart();
        Run(1);
        Assert.InRange(Roll(rotater), 270 + 90 + 20 - 360, 270 + 90 + 35 - 360);
    }

    [Fact]
    public void TouchSteering_SwipeSetsTheDirectionStillFingerKeepsItLiftingResetsIt()
    {
        var input = S.Player.GetComponent<InputScript>();
        Input.SetAxis("Horizontal", 1);
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(-30, 0) });
        Run(1f / 60);
        Assert.Equal(-1, input.inputDirX_);

        Application.platform = RuntimePlatform.Android;
        Input.SetTouches(new Touch { phase = TouchPhase.Stationary });
        Run(1f / 60);
        Assert.Equal(-1, input.inputDirX_);
        Input.SetTouches(new Touch { phase = TouchPhase.Ended });
        Run(1f / 60);
        Assert.Equal(0, input.inputDirX_);
        Input.SetTouches();
        Run(1f / 60);
        Assert.DoesNotContain("Exception", Output);

        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(Screen.width * 0.75f, 0) });
        input.TouchPhoneController();
        Assert.Equal(1, input.inputDirX_);
    }

    [Fact]
    public void Start_StartsTheTimerAndAcceleratesInStepsToTheFirstCap()
    {
        S.Level.GameStart();
        Assert.Equal(6, S.Move.currentAccelLimit_);
        Run(0.25f);
        Assert.Equal(5 + 3, S.Move.Velocity);
        Run(1);
        Assert.Equal(5 + 6, S.Move.Velocity);
        Assert.InRange(Scene.Get<float>(S.Level, "time_count_"), 1.2f, 1.3f);
    }

    [Fact]
    public void EnemyHit_CostsALifeWithSoundVibrationAndEffectAndEasesTheSpeedDownACap()
    {
        S.Level.GameStart();
        S.Move.ChageVelocityLimit(true);
        S.Move.AddVeclocityControll(MoveScript.VelocityState.UP);
        Run(2);
        Assert.Equal(17, S.Move.Velocity);

        Place("Enemy");
        Assert.Equal(2, Life);
        Assert.True(S.Lives[1].activeSelf && !S.Lives[2].activeSelf);
        Assert.Contains("[vibrate]", Output);
        Assert.Contains("[sound] enemy", Output);
        Assert.Equal(6, S.Move.currentAccelLimit_);
        Assert.True(S.Move.Velocity > 11);
        GameObject effect = S.Player.transform.GetChild(0).GetChild(1).gameObject;
        Assert.Equal("EnemyEffect(Clone)", effect.name);

        Run(1.5f);
        Assert.Equal(11, S.Move.Velocity);
        Assert.True(effect == null);
    }

    [Fact]
    public void AllyPickup_RestoresLifeUpToTheStartWithSoundBurstAndARaisedCap()
    {
        S.Level.GameStart();
        Run(1);
        Place("Enemy");
        Place("Ally");
        Assert.Equal(2.5f, Life);
        Assert.Contains("[sound] ally", Output);
        Assert.Equal(12, S.Move.currentAccelLimit_);
        var burst = S.Avatar.transform.GetChild(4).GetComponent<ParticleSystem>();
        Assert.Equal(30, burst.particleCount);
        Assert.Equal(-S.Move.Velocity / 2, burst.forceOverLifetime.x.constant, 0.6f);

        Run(1);
        Assert.Equal(17, S.Move.Velocity);
        Assert.True(burst == null);
        Place("Ally");
        Place("Ally");
        Assert.Equal(3, Life);
        Assert.True(S.Lives[2].activeSelf);
    }

    [Fact]
    public void AllyPickupAtTheTopCap_BoostsPastItThenSettlesBack()
    {
        S.Level.GameStart();
        for (int i = 0; i < 3; i++) S.Move.ChageVelocityLimit(true);
        Run(3);
        Assert.Equal(25, S.Move.Velocity);

        Place("Ally");
        float top = 0, drop = 0, previous = S.Move.Velocity;
        for (int i = 0; i < 120; i++)
        {
            Run(1f / 60);
            top = Math.Max(top, S.Move.Velocity);
            drop = Math.Max(drop, previous - S.Move.Velocity);
            previous = S.Move.Velocity;
        }
        Assert.True(top > 25);
        Assert.True(drop < 2, $"the boost fell {drop} at once");
        Assert.Equal(25, S.Move.Velocity);
    }

    [Fact]
    public void GameOver_HidesTheAvatarWritesTheScoreStopsTheRunFadesToBlackAndStopsTheTimer()
    {
        S.Level.GameStart();
        Run(3);
        Place("Enemy");
        Place("Enemy");
        Place("Enemy");

        Assert.Equal(0, Life);
        Assert.All(Enumerable.Range(0, 4), i => Assert.False(S.Avatar.transform.GetChild(i).gameObject.activeSelf));
        int score = int.Parse(S.ScoreText.text);
        Assert.InRange(score, S.Player.DitanceTraveled, S.Player.DitanceTraveled + 10);
        Assert.False(S.Level.isStart_);
        float time = Scene.Get<float>(S.Level, "time_count_");
        Run(6);
        Assert.Equal(0, S.Move.Velocity);
        Assert.Equal(time, Scene.Get<float>(S.Level, "time_count_"));
        Assert.InRange(S.Black.color.a, 0.8f, 0.82f);
    }

    [Fact]
    public void Items_ANewPieceGetsItsLevelsItemsAfterTheDelayWithEmptyPiecesBetween()
    {
        S.Level.level_data_[0].itemGenerator_ = new[] { S.Plain };
        RunToPiece(1);
        Run(0.5f);
        Assert.Empty(ActiveItems(Pipes[4]));

        RunToPiece(2);
        Assert.Empty(ActiveItems(Pipes[4]));
        Run(0.35f);
        PipeItem[] items = ActiveItems(Pipes[4]);
        Assert.Equal(3, items.Length);
        Transform[] placed = items.SelectMany(i => Children(i.transform.GetChild(0))).Where(c => c.gameObject.activeSelf).ToArray();
        Assert.Equal(new[] { "Enemy", "Ally", "Ally", "Enemy", "Enemy", "Ally" }, placed.Select(c => c.tag));
        Assert.Equal("Wave", placed[0].GetComponent<Animator>().runtimeAnimatorController.name);

        Pipes[4].Generate(false);
        Assert.Empty(ActiveItems(Pipes[4]));
        Assert.All(placed, c => Assert.False(c.gameObject.activeSelf));
        Assert.Null(placed[0].GetComponent<Animator>().runtimeAnimatorController);
    }

    [Fact]
    public void Items_EachGeneratorPlacesItsOwnPattern()
    {
        PipeScript pipe = Pipes[4];
        S.Spiral.GenerateItem(pipe);
        float[] spiral = ActiveItems(pipe).Select(i => Roll(i.transform.GetChild(0))).ToArray();
        float step = 4.5f * 3.6f;
        Assert.True(Math.Abs(Delta(spiral[1], spiral[0]) - Delta(spiral[2], spiral[1])) < 0.01f && Math.Abs(Math.Abs(Delta(spiral[1], spiral[0])) - step) < 0.01f);

        pipe.Generate(false);
        S.StepRotate.GenerateItem(pipe);
        Assert.Equal(new[] { 0f, 45, 90 }, ActiveItems(pipe).Select(i => MathF.Round(Roll(i.transform.GetChild(0)))));

        pipe.Generate(false);
        S.StartLock.GenerateItem(pipe);
        float first = Roll(ActiveItems(pipe)[0].transform.GetChild(0));
        pipe.Generate(false);
        S.StartLock.GenerateItem(pipe);
        Assert.Equal(2 * step, Delta(Roll(ActiveItems(pipe)[0].transform.GetChild(0)), first), 2);

        pipe.Generate(false);
        S.Ring.GenerateItem(pipe);
        PipeItem[] rings = ActiveItems(pipe);
        Assert.Equal(3, rings.Length);
        Assert.All(rings, r => Assert.Equal("Rotate", Children(r.transform.GetChild(0)).Single(c => c.gameObject.activeSelf)
            .GetComponent<Animator>().runtimeAnimatorController.name));
        Assert.Equal(pipe.CurveAngle / 3, 360 - rings[1].transform.localEulerAngles.z, 2);

        pipe.Generate(false);
        Transform pattern = Scene.Get<GameObject[]>(S.Plain, "m_paturnPrefab")[0].transform;
        new GameObject("Untagged").transform.SetParent(pattern, false);
        S.Plain.GenerateItem(pipe);
        Transform[] placed = Children(ActiveItems(pipe)[0].transform.GetChild(0)).Where(c => c.gameObject.activeSelf).ToArray();
        Assert.Equal(2, placed.Length);
        Near(pattern.GetChild(1).localPosition, placed[1].localPosition);

        pipe.Generate(false);
        // The large item pool is drained until it returns null; Plain must then write its shortage
        // message to the console.
        while (AllyItemPool.Instance.LargeItemInstantiate() != null) { }
        S.Plain.GenerateItem(pipe);
        Assert.Contains("Large Itemが足りません", Output);
    }

    /// <summary>
    /// Signed difference a − b wrapped into [-180, 180): Delta(10, 350) = ((−340 % 360) + 540) %
    /// 360 − 180 = 200 − 180 = 20.
    /// </summary>
    private static float Delta(float a, float b) => ((a - b) % 360 + 540) % 360 - 180;

    private static Transform[] Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray();

    /// <summary>
    /// The PipeItem of each active child of a piece, in child order; an active child without one
    /// gives null.
    /// </summary>
    private static PipeItem[] ActiveItems(PipeScript pipe) =>
        Children(pipe.transform).Where(c => c.gameObject.activeSelf).Select(c => c.GetComponent<PipeItem>()).ToArray();

    [Fact]
    public void Levels_AfterTheBorderTimeTheLevelMovesOnAndTheBackgroundCrossFades()
    {
        // With a 0.5 s border, one second after GameStart the level is LEVEL2 and the front image
        // is midway through its fade; five seconds later it has faded out and shows the Sky
        // sprite.
        S.Level.level_data_[0].m_changeBorderTime = 0.5f;
        S.Level.GameStart();
        Run(1);
        Assert.Equal(LEVEL.LEVEL2, S.Level.CurrentLevel);
        Assert.InRange(S.Front.color.a, 0.5f, 0.99f);
        Run(5);
        Assert.True(S.Front.color.a <= 0);
        Assert.Equal("Sky", S.Front.sprite.name);

        // Leaving DISTANCE restores the time LEVEL2 had run, which is past LEVEL3's border too
        S.Level.level_data_[1].m_nextLevel = LEVEL.DISTANCE;
        S.Level.level_data_[(int)LEVEL.DISTANCE].m_changeBorderTime = 0.3f;
        S.Level.level_data_[(int)LEVEL.DISTANCE].m_nextLevel = LEVEL.LEVEL3;
        Run(1.5f);
        Assert.Equal(LEVEL.LEVEL4, S.Level.CurrentLevel);
    }

    [Fact]
    public void DistanceMarkers_EveryTenPiecesOneMarkerShowsTheDistanceTheMarkerIsReachedAt()
    {
        Scene.Set(S.Move, "velocity_", 20f);
        RunToPiece(10);
        var marker = UnityEngine.Object.FindObjectOfType<DistanceTextController>();
        Transform text = marker.transform.GetChild(0);
        // Velocity 20 was set straight into the private field, without GameStart; at the tenth
        // piece one marker reads 100 and sits within 1 of the origin.
        Assert.Equal("100", Digits(text));
        Near(Vector3.zero, text.position, 1);
        Run(1f / 60);
        Quaternion a = S.Player.transform.GetChild(0).rotation, b = text.rotation;
        // An absolute dot product above 0.9999 means the two rotations match, since q and −q are
        // the same rotation: one frame on, the text faces the same way as the player's first
        // child.
        Assert.True(Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w) > 0.9999f);

        RunToPiece(20);
        Assert.Equal("200", Digits(text));
        Near(Vector3.zero, text.position, 1);
        // At the twentieth piece the same marker object reads 200, again near the origin.
        Assert.Same(marker, UnityEngine.Object.FindObjectOfType<DistanceTextController>());
    }

    /// <summary>
    /// Reads a marker's number as the sprite names of its active digit children, joined in child
    /// order.
    /// </summary>
    private static string Digits(Transform text) => string.Concat(Children(text)
        .Where(d => d.gameObject.activeSelf).Select(d => d.GetComponent<SpriteRenderer>().sprite.name));

    [Fact]
    public void Pause_StopsTimeDuringPlayAndThePanelButtonRestartsIt()
    {
        S.Level.GameStart();
        Run(1);
        // Pausing the app during play sets timeScale to 0, so over 3 s neither the pipe system's
        // angle nor the distance changes.
        Engine.SendApplicationPause(true);
        float distance = S.Player.DitanceTraveled, angle = S.Pipes.transform.localEulerAngles.z;
        Run(3);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(angle, S.Pipes.transform.localEulerAngles.z);
        Assert.Equal(distance, S.Player.DitanceTraveled);

        // Resuming shows the pause panel; the button brings timeScale back to 1 and hides the
        // panel, and half a second later the pipes have turned again.
        Engine.SendApplicationPause(false);
        Assert.True(S.PausePanel.activeSelf);
        S.PauseButton.ClickButton();
        Assert.Equal(1, Time.timeScale);
        Assert.False(S.PausePanel.activeSelf);
        Run(0.5f);
        Assert.NotEqual(angle, S.Pipes.transform.localEulerAngles.z);
    }

    [Fact]
    public void Music_PlaysLoopingAndStops()
    {
        var source = S.Bgm.GetComponent<AudioSource>();
        S.Bgm.BGMPlay();
        Assert.True(source.isPlaying && source.loop);
        S.Bgm.BGMStop();
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void ItemLook_SetsTheBaseColourToWhiteWithTheItemsAlpha()
    {
        GameObject ally = AllyItemPool.Instance.AllyItemInstantiate();
        // The ShaderController's alpha of 0.4 shows up one frame later as the alpha of the
        // material's _BaseColor, with white RGB.
        Scene.Set(ally.GetComponent<ShaderController>(), "alpha", 0.4f);
        Run(1f / 60);
        Color c = ally.GetComponent<Renderer>().material.GetColor("_BaseColor");
        Assert.Equal((1f, 1f, 1f, 0.4f), (c.r, c.g, c.b, c.a));
    }
}
