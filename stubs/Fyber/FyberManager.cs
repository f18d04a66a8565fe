// Stand-in for the rewarded-video ad service (FyberManager): the video plays at once and reports watched,
// unless a test's own call to FailVideos(true) makes it fail.
using System;

public class FyberManager
{
    private bool fails;

    public static FyberManager Instance { get; } = new FyberManager();

    public int VideosShown { get; private set; }

    public void FailVideos(bool fail) { fails = fail; }

    public void LoadVideoReward(Action onOk, Action onFail)
    {
        if (fails)
        {
            onFail();
            return;
        }
        VideosShown++;
        onOk();
    }
}
