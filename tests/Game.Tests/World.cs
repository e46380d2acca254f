// Each test starts from a fresh engine world; they share it, so they run one at a time.
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World
{
    // The test host keeps its few pool threads blocked; the requests' I/O needs some free.
    static World() { System.Threading.ThreadPool.SetMinThreads(16, 16); }

    protected World() { Player.Reset(); }

    /// Runs frames until p_done holds, at most p_frames of them.
    protected static void RunUntil(Func<bool> p_done, int p_frames = 300, float p_deltaTime = 1f / 30, int p_sleep = 2)
    {
        for (int i = 0; i < p_frames && !p_done(); i++)
        {
            Player.Frame(p_deltaTime);
            System.Threading.Thread.Sleep(p_sleep);
        }
        Assert.True(p_done(), "condition not met after " + p_frames + " frames");
    }

    /// Runs network frames until p_done holds: a frame is a second here, so a request cycle takes two frames.
    protected static void Run(Func<bool> p_done) { RunUntil(p_done, 300, 1f, 40); }

    protected static bool Logged(string p_line) { return Debug.history.Contains(p_line); }
}
