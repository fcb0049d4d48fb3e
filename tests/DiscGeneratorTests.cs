using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Drives the example's scene through the engine's frame loop with a fixed time step.</summary>
public class DiscGeneratorTests
{
    const float Step = 0.05f;
    const float Left = -5.82f, Middle = 0.0f, Right = 5.82f;
    readonly List<float> moves = new List<float>();

    public DiscGeneratorTests() => Engine.Load(Program.Scene);

    /// <summary>One key a frame, then frames without a key until the seconds have gone by.</summary>
    void Play(string keys, float seconds)
    {
        foreach (char key in keys) { Frame(key); }
        for (float end = Engine.time + seconds; Engine.time < end;) { Frame('\0'); }
    }

    /// <summary>Records the time of each move and checks that no disc rests on a narrower one.</summary>
    void Frame(char key)
    {
        Engine.Frame(key, Step);
        moves.AddRange(Enumerable.Repeat(Engine.time, Program.Draw(TextWriter.Null)));
        foreach (float peg in new[] { Left, Middle, Right })
        {
            List<float> widths = Peg(peg);
            Assert.Equal(widths.OrderByDescending(width => width), widths);
        }
    }

    /// <summary>The widths of the discs on the peg at x, bottom up, checked to stand one on another from y = -3.25.</summary>
    static List<float> Peg(float x)
    {
        List<Transform> discs = Engine.objects.Select(disc => disc.transform).Where(disc => disc.position.x == x).OrderBy(disc => disc.position.y).ToList();
        for (int i = 0; i < discs.Count; i++) { Assert.Equal(-3.25 + i * 0.6485, discs[i].position.y, 0.001); }
        return discs.Select(disc => disc.localScale.x).ToList();
    }

    [Fact]
    public void CountKeysSetTheDiscsBeforeTheStartOnly()
    {
        Play("0 3", 1.1f);

        Assert.Equal(10, Peg(Left).Count + Peg(Middle).Count);
        // The smallest disc went to the middle peg, as for an even count: the 3 changed nothing.
        Assert.Single(Peg(Middle));
    }

    [Fact]
    public void SpeedKeysSetTheDelayBetweenMoves()
    {
        Play("3 ", 1.8f);
        Play("f", 1.0f);

        Assert.Equal(0.7, moves[1] - moves[0], Step);
        Assert.Equal(0.2, moves[^1] - moves[^2], Step);
    }

    [Fact]
    public void SpaceHidesTheCanvasAndStacksTheDiscsOnTheLeftPeg()
    {
        Play("4  ", 0.0f);

        Assert.False(Program.canvas.enabled);
        Assert.Equal(new[] { 4.615, 4.165, 3.715, 3.265 }, Peg(Left).Select(width => Math.Round(width, 3)));
        Assert.All(Engine.objects, disc => Assert.Equal(0.648f, disc.transform.localScale.y));
        float start = Engine.time - Step;

        Play("", 1.0f);

        Assert.Equal(1.0, moves.Single() - start, Step);
    }

    [Theory]
    [InlineData(3)]
    [InlineData(4)]
    public void TheSolveEndsWithEveryDiscOnTheRightPeg(int count)
    {
        Play(count + "i ", 30.0f);

        Assert.Equal((1 << count) - 1, moves.Count);
        Assert.Equal(count, Peg(Right).Count);
        Assert.False(Engine.Running);
    }

    [Fact]
    public void ResetLoadsTheSceneAnew()
    {
        Play("5s ", 2.0f);
        Play("r", 2.0f);

        Assert.True(Program.canvas.enabled);
        Assert.Empty(Engine.objects);
        Assert.Single(moves);

        Play(" ", 2.0f);

        // Three discs and the delay of 0.7 s again.
        Assert.Equal(4.615, Peg(Left)[0], 0.001);
        Assert.Equal(3, Engine.objects.Count);
        Assert.Equal(0.7, moves[2] - moves[1], Step);
    }
}
