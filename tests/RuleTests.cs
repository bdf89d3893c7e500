/*
 * xUnit tests that pin down the game's rules for speed, life, levels, background fades, pipe
 * meshes, object pools, touch input and singletons. Each test changes scene state directly or
 * through private fields via Scene.Get and Scene.Set, advances play time with Run, and then
 * asserts on the result.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void Move_TheCapMovesInStepsBetweenOneStepAndTheLimit()
    {
        // The first lowering lands on 6, one step. Five raises go 12, 18, then clamp at 20. A
        // lowering from the clamp subtracts one step, so 20 - 6 = 14.
        S.Move.ChageVelocityLimit(false);
        Assert.Equal(6, S.Move.currentAccelLimit_);
        for (int i = 0; i < 5; i++) S.Move.ChageVelocityLimit(true);
        Assert.Equal(20, S.Move.currentAccelLimit_);
        S.Move.ChageVelocityLimit(false);
        Assert.Equal(14, S.Move.currentAccelLimit_);
    }

    [Fact]
    public void Move_ARequestWaitsForTheOneRunningAndZeroStopsEverythingAndDropsTheRest()
    {
        S.Move.ChageVelocityLimit(true);
        // DOWN is queued behind the running UP. After a quarter second the speed has gained 3 of
        // the 6, and after 1.25 s it holds the full rise instead of falling back.
        S.Move.AddVeclocityControll(MoveScript.VelocityState.UP);
        S.Move.AddVeclocityControll(MoveScript.VelocityState.DOWN);
        Run(0.25f);
        Assert.Equal(5 + 3, S.Move.Velocity);
        Run(1);
        Assert.Equal(5 + 6, S.Move.Velocity);

        S.Move.ChageVelocityLimit(true);
        S.Move.AddVeclocityControll(MoveScript.VelocityState.UP);
        // VELOCITY_ZERO empties the queue within 0.8 s, dropping the UP queued after it, and the
        // speed then settles at 0.
        S.Move.AddVeclocityControll(MoveScript.VelocityState.VELOCITY_ZERO);
        S.Move.AddVeclocityControll(MoveScript.VelocityState.UP);
        Run(0.8f);
        Assert.Empty(Scene.Get<List<MoveScript.VelocityState>>(S.Move, "m_velocityStates"));
        Run(2);
        Assert.Equal(0, S.Move.Velocity);
    }

    [Fact]
    public void Life_DeathComesAtOrBelowTheIncreaseRate()
    {
        S.Level.GameStart();
        Place("Enemy");
        Place("Ally");
        Place("Enemy");
        // Traced from the asserts, 3 - 1 + 0.5 - 1 = 1.5. The next hit leaves 0.5, which is at the
        // increase rate, so life is set to 0 and the game ends.
        Assert.Equal(1.5f, Life);
        Place("Enemy");
        Assert.Equal(0, Life);
        Assert.True(S.Background.IsGameEnd);
    }

    [Fact]
    public void Life_ALifeBelowOneIsDeathWhateverTheIncreaseRate()
    {
        Scene.Set(S.Avatar, "increaseRate_", 0.3f);
        S.Level.GameStart();
        Place("Enemy");
        Place("Ally");
        Place("Ally");
        Place("Enemy");
        // 3 - 1 + 0.3 + 0.3 - 1 = 1.6. The next hit leaves 0.6, which is above the 0.3 rate but
        // below 1, and that is still death.
        Assert.Equal(1.6f, Life, 3);
        Place("Enemy");
        Assert.Equal(0, Life);
        Assert.True(S.Background.IsGameEnd);
    }

    [Fact]
    public void Avatar_TakesOneHitAFrame()
    {
        // With this enemy already on the avatar, two enemies touch it in one frame, yet life drops
        // by only one, from 3 to 2.
        GameObject second = EnemyItemPool.Instance.InstantiateEnemy();
        second.transform.position = S.Avatar.transform.position;
        Place("Enemy");
        Assert.Equal(2, Life);
    }

    [Fact]
    public void Level_AMarkerTakesPriorityOverALevelChangeInTheSameFrame()
    {
        // A border time of 0 and a pipe count of 6 make a marker and a level change due in the
        // same frame. The marker shows first, and the level moves on a frame later.
        S.Level.level_data_[0].m_changeBorderTime = 0;
        S.Pipes.pipe_generate_count_ = 6;
        Run(1f / 60);
        S.Level.GameStart();
        Run(1f / 60);
        Assert.True(S.Level.m_isShowDistance);
        Assert.Equal(LEVEL.LEVEL1, S.Level.CurrentLevel);
        Run(1f / 60);
        Assert.Equal(LEVEL.LEVEL2, S.Level.CurrentLevel);
    }

    [Fact]
    public void Background_FadeDoesNothingMidFadeAndTheSpritesWrap()
    {
        var back = Scene.Get<Image>(S.Background, "m_back");
        S.Background.Fade();
        Run(1);
        float alpha = S.Front.color.a;
        S.Background.Fade();
        Run(1);
        // A Fade call made mid-fade is ignored, so the second second keeps dimming at about 0.2
        // alpha a second instead of restarting.
        Assert.InRange(alpha - S.Front.color.a, 0.15f, 0.25f);
        Run(4);
        Assert.Equal("Sky", S.Front.sprite.name);

        var shown = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            S.Background.Fade();
            Run(6);
            // Each fade hands the new sprite to the other image, so back and front alternate, and
            // the third sprite wraps round to Sky.
            shown.Add((i % 2 == 0 ? back : S.Front).sprite.name);
        }
        Assert.Equal(new[] { "Sea", "Space", "Sky" }, shown);
    }

    [Fact]
    public void Pipe_FourVerticesAndTwoTrianglesAQuadOnATubeBentByRingDistanceOverRadius()
    {
        PipeScript pipe = Pipes[0];
        Mesh mesh = pipe.GetComponent<MeshFilter>().mesh;
        // Each quad has 4 vertices and 6 triangle indices, and 100 * 20 quads give 8000 vertices
        // and 12000 indices.
        Assert.Equal(100 * 20 * 4, mesh.vertices.Length);
        Assert.Equal(100 * 20 * 6, mesh.triangles.Length);
        Assert.Equal(mesh.vertices.Length, mesh.uv.Length);
        Assert.Equal(mesh.vertices.Length, mesh.normals.Length);
        // 0.5 / 4 = 0.125 rad, times 20 gives 2.5 rad, about 143.24 degrees.
        Assert.Equal(0.5f / 4 * 20 * Mathf.Rad2Deg, pipe.CurveAngle, 3);
        Assert.All(mesh.vertices, v =>
        {
            float fromAxis = System.MathF.Sqrt(v.x * v.x + v.y * v.y) - pipe.CurveRadius;
            // Each vertex lies at distance 1 from the bend circle of radius CurveRadius, so it
            // sits on a torus around the z axis.
            Assert.Equal(1, System.MathF.Sqrt(fromAxis * fromAxis + v.z * v.z), 3);
        });
    }

    [Fact]
    public void Pools_HandOutOnlyInactiveObjectsAndNullWhenUsedUp()
    {
        var taken = new HashSet<GameObject>();
        // Thirty distinct objects are handed out before the pool returns null.
        for (int i = 0; i < 30; i++) Assert.True(taken.Add(AllyItemPool.Instance.AllyItemInstantiate()));
        Assert.Null(AllyItemPool.Instance.AllyItemInstantiate());
        GameObject back = null;
        foreach (GameObject ally in taken) back = ally;
        // Deactivating any handed-out object makes it the next one returned.
        back.SetActive(false);
        Assert.Same(back, AllyItemPool.Instance.AllyItemInstantiate());
    }

    [Fact]
    public void Input_SmallSwipesAreIgnoredDiagonalOnesSteerLessAndTheCentreCountsAsLeft()
    {
        var input = S.Player.GetComponent<InputScript>();
        // The Android platform sends input through the touch path.
        Application.platform = RuntimePlatform.Android;
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(0.4f, 0) });
        Run(1f / 60);
        Assert.Equal(0, input.inputDirX_);
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(30, 40) });
        Run(1f / 60);
        // The swipe (30, 40) has a length of 50, so its x share is 30 / 50 = 0.6.
        Assert.Equal(0.6f, input.inputDirX_, 3);

        Input.SetTouches(new Touch { phase = TouchPhase.Stationary, position = new Vector2(Screen.width / 2f, 0) });
        input.TouchPhoneController();
        // A touch exactly at half the screen width counts as left.
        Assert.Equal(-1, input.inputDirX_);
        Input.SetTouches(new Touch { phase = TouchPhase.Ended });
        input.TouchPhoneController();
        Assert.Equal(0, input.inputDirX_);
    }

    private class Probe : Singleton<Probe> { }

    [Fact]
    public void Singleton_ASecondInstanceRemovesOnlyItsOwnComponent()
    {
        Probe first = new GameObject("First").AddComponent<Probe>();
        Probe second = new GameObject("Second").AddComponent<Probe>();
        Run(1f / 60);
        // Unity's == reports the destroyed component as null, while its GameObject survives and
        // Instance stays the first Probe.
        Assert.True(second == null);
        Assert.True(second.gameObject != null);
        Assert.Same(first, Probe.Instance);
    }
}
