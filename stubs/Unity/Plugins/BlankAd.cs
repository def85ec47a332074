// Stand-in for an ad network's full-screen interstitial: a blank ad that closes by itself after 2 s real time.
using System;
using System.Threading;

internal sealed class BlankAd
{
    volatile bool showing;
    Timer timer;

    public bool Showing
    {
        get
        {
            return showing;
        }
    }

    public void Show(string network, Action closed)
    {
        showing = true;
        Console.WriteLine("Ad shown: " + network + " (blank stand-in, closes in 2 s)");
        if (timer != null)
        {
            timer.Dispose();
        }
        timer = new Timer(_ =>
        {
            showing = false;
            if (closed != null)
            {
                closed();
            }
        }, null, 2000, Timeout.Infinite);
    }
}
