using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a new engine and the scene that example/ builds, and reads what the stand-in
/// printed (sounds, vibration).
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly Scene S;
    private readonly StringWriter m_output = new StringWriter();
    private readonly TextWriter m_console = Console.Out;

    protected GameTest()
    {
        Engine.Reset();
        Console.SetOut(m_output);
        S = Scene.Build();
        Quiet();
    }

    public void Dispose()
    {
        Console.SetOut(m_console);
        Engine.Reset();
    }

    protected string Output => m_output.ToString();

    protected static void Run(float seconds)
    {
        for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Engine.Step(1f / 60);
    }

    /// <summary>Runs until the player has passed that many pieces.</summary>
    protected void RunToPiece(int count)
    {
        for (int i = 0; S.Pipes.pipe_generate_count_ < count; i++)
        {
            Assert.True(i < 60 * 60, "the player stopped");
            Engine.Step(1f / 60);
        }
    }

    /// <summary>Puts a pooled Enemy or Ally on the avatar and runs two frames.</summary>
    protected GameObject Place(string tag)
    {
        GameObject item = tag == "Enemy" ? EnemyItemPool.Instance.InstantiateEnemy() : AllyItemPool.Instance.AllyItemInstantiate();
        item.transform.position = S.Avatar.transform.position;
        Run(2f / 60);
        return item;
    }

    /// <summary>
    /// Every level but DISTANCE places only rings, which never reach the avatar, so no hit comes by
    /// chance; a test that needs one places an item.
    /// </summary>
    private void Quiet()
    {
        foreach (LEVEL_DATA data in S.Level.level_data_.Take((int)LEVEL.DISTANCE)) data.itemGenerator_ = new[] { S.Ring };
    }

    protected PipeScript[] Pipes => Scene.Get<PipeScript[]>(S.Pipes, "pipes_");
    protected float Life => Scene.Get<float>(S.Avatar, "deadLimit_");

    /// <summary>The turn of a transform about its own x axis, in [0, 360).</summary>
    protected static float Roll(Transform t)
    {
        float degrees = 2 * MathF.Atan2(t.localRotation.x, t.localRotation.w) * Mathf.Rad2Deg;
        return (degrees % 360 + 360) % 360;
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
        Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");
}
