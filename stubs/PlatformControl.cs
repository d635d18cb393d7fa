// Stand-in for the ad platform's bridge, not an ad service: each ad that it is asked for is logged
// as shown and watched to the end, and its callback is handed true.
using System;

public class PlatformControl
{
    public static PlatformControl Instance { get; } = new PlatformControl();
    public static bool gameFirstMain = true;
    public Action<bool> sdkCallBack;

    public enum ADTYPE
    {
        INIT,
        REWARDINDEX,
        REWARDGAMEER,
        REWARDGAMEST,
        REWARDATK,
        REWARDSPEED,
        INSTEREND,
        INSTEREREND
    }

    public void SDKCallBack(ADTYPE type)
    {
        Console.WriteLine("ad: " + type);
        sdkCallBack?.Invoke(true);
    }
}
