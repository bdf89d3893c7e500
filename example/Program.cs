using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the engine's part: builds the scene, steps it at 60 frames a second and passes the typed
/// commands in, one a line. Prints one status line a second of game time.
/// </summary>
public static class Program
{
    private const int FPS = 60;
    private static Scene s_scene;
    private static int s_frame;

    public static void Main()
    {
        s_scene = Scene.Build();
        Console.WriteLine("commands: start | key A | touch PHASE DX | touch none | wait S | pause | resume | button");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            if (!Run(words)) Console.WriteLine("unknown command: " + line.Trim());
        }
        s_scene.Bgm.BGMStop();
    }

    private static bool Run(string[] w)
    {
        switch (w[0])
        {
            case "start" when w.Length == 1:
                s_scene.Level.GameStart();
                s_scene.Bgm.BGMPlay();
                return true;
            case "key" when w.Length == 2 && TryNumber(w[1], out float axis) && Math.Abs(axis) <= 1:
                Input.SetAxis("Horizontal", axis);
                return true;
            case "touch" when w.Length == 2 && w[1] == "none":
                Input.SetTouches();
                return true;
            case "touch" when w.Length == 3 && Enum.TryParse(w[1], true, out TouchPhase phase) && TryNumber(w[2], out float dx):
                Input.SetTouches(new Touch
                {
                    phase = phase,
                    position = new Vector2(Screen.width / 2f + dx, 0),
                    deltaPosition = new Vector2(dx, 0),
                });
                return true;
            case "wait" when w.Length == 2 && TryNumber(w[1], out float seconds) && seconds >= 0:
                for (int i = (int)Math.Round(seconds * FPS); i > 0; i--) Frame();
                return true;
            case "pause" when w.Length == 1:
                Engine.SendApplicationPause(true);
                return true;
            case "resume" when w.Length == 1:
                Engine.SendApplicationPause(false);
                return true;
            case "button" when w.Length == 1:
                s_scene.PauseButton.ClickButton();
                return true;
        }
        return false;
    }

    private static bool TryNumber(string text, out float value) =>
        float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    private static void Frame()
    {
        Engine.Step(1f / FPS);
        if (++s_frame % FPS == 0) Console.WriteLine(Status());
    }

    private static string Status()
    {
        Scene s = s_scene;
        var marker = UnityEngine.Object.FindObjectOfType<DistanceTextController>();
        string digits = "-";
        if (marker != null)
        {
            Transform text = marker.transform.GetChild(0);
            digits = string.Concat(Enumerable.Range(0, text.childCount).Select(text.GetChild)
                .Where(d => d.gameObject.activeSelf).Select(d => d.GetComponent<SpriteRenderer>().sprite.name));
        }
        var shown = s.Lives.FirstOrDefault(l => l.activeSelf);
        return string.Format(CultureInfo.InvariantCulture,
            "t={0}s level={1} distance={2} speed={3:F0} life={4} particle={5} angle={6:F0} marker={7} " +
            "front={8:F2} {9} black={10:F2} timeScale={11} pause={12}{13}",
            s_frame / FPS, s.Level.CurrentLevel, s.Player.DitanceTraveled, s.Move.Velocity,
            Scene.Get<float>(s.Avatar, "deadLimit_"), shown?.name ?? "none", Scene.Get<float>(s.Move, "avatarRotation_"), digits,
            s.Front.color.a, s.Front.sprite.name, s.Black.color.a, Time.timeScale,
            s.PausePanel.activeSelf ? "shown" : "hidden",
            s.Background.IsGameEnd ? " GAME OVER score=" + s.ScoreText.text : "");
    }
}
