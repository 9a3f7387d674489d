// Stand-in for the ad SDK: it shows no ad, it prints which ad would be shown.
using System;

public static class appnextAndroid
{
    public static void showPopupInActivity(string placementId)
    {
        Console.WriteLine("ad: " + placementId);
    }

    public static void setNoAdsCallback() { }

    public static void setPopupClosedCallback() { }

    public static void setPopupClickedCallback() { }
}
