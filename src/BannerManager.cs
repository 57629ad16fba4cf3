/*
 * Shows one shared ad banner at the top of the screen while no game is in progress and hides it
 * during play. The static flag lets only the first Start create the banner. Update hides it at
 * once when play begins or ads are disabled, and after play ends it waits the half-second delay
 * before showing it again.
 */
using System;
using UnityEngine;
using Spine;

public class BannerManager : BaseClass
{
    public static bool initialized;
    public static ADBannerView banner;
    public static bool bannerVisible;
    private static float delay = 0.5f;

    private void Start()
    {
        if(BackBone.adsDisabled)
        {
            gc.SetActive(false);
            return;
        }
        if(initialized) return;
        initialized = true;
        banner = new ADBannerView(ADBannerView.Type.Banner, ADBannerView.Layout.Top);
        banner.visible = true;
        bannerVisible = true;
    }

    private void Update()
    {
        if(bannerVisible && (BackBone.instance.playing || BackBone.adsDisabled))
        {
            bannerVisible = banner.visible = false;
            bannerVisible = false;
            delay = 0.5f;
        }
        else if(!bannerVisible && !BackBone.instance.playing && !BackBone.adsDisabled)
        {
            if(delay > 0) delay -= BackBone.deltaTime;
            else 
            {
                bannerVisible = true;
                banner.visible = true;
            }
        }
    }
}
