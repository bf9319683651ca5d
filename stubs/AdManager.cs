// Stand-in for the AdMob ad service, which can't be had here: it shows no ad and only counts the
// requests, so a run can print them and a test read them.
public static class AdManager
{
    public static int requests;

    public static void showAdMobAd() => requests++;
}
