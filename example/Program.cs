// The host's part: builds what the game's scene would hold, then steps frames in real time
// (about 60 a second) for the number of frames given on the command line.
using System.Threading;
using UnityEngine;

int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
Scene.Build();
System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
for(int i = 1; i <= frames; i++)
{
    Engine.Frame(1 / 60f);
    int wait = (int)(i * 1000 / 60 - clock.ElapsedMilliseconds);
    if(wait > 0) Thread.Sleep(wait);
}
InterstitialManager ads = InterstitialManager.instance;
Debug.Log("ad plan: rate " + ads.rate + ", primaries " + string.Join(",", ads.networks) + ", backups " + string.Join(",", ads.backups));

public static class Scene
{
    public static ImageComposer Build()
    {
        new GameObject("BackBone").AddComponent<BackBone>();
        GameObject ads = new GameObject("Ads");
        ads.AddComponent<InterstitialManager>();
        ads.AddComponent<BannerManager>();
        ImageComposer composer = new GameObject("ImageComposer").AddComponent<ImageComposer>();
        composer.original = new Texture2D(640, 120);
        composer.digits = new Sprite[10];
        for(int i = 0; i < 10; i++) composer.digits[i] = new Sprite { name = "digit " + i, texture = new Texture2D(25, 40) };
        return composer;
    }
}
