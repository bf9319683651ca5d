/*
 * Runs a race clock for one scene. A countdown coroutine steps through four signal textures drawn
 * in OnGUI, then writes "1" to the "start" PlayerPrefs key, which Update polls to launch a
 * once-per-second timer. Elapsed seconds live in the static totTime and are formatted as MM:SS
 * into static strings, beside a speed readout from quadBike's rigidbody and the best time read
 * from the "time" key. When the static isLevelComp flag becomes true, Update records the final
 * time once and the timer loop ends.
 */
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class LapTimer : MonoBehaviour
{
    static LapTimer()
    {
    }

    public float timer;
    public float minute;
    private float SW;
    private float SH;
    /// <summary>
    /// Countdown phase, stepped once a second by countDownStart from -1 up to 6; only the values 1
    /// to 4 draw a signal texture.
    /// </summary>
    private int counter;
    private string minutes;
    private string seconds;
    private string bestSec;
    private string bestMin;
    [System.NonSerialized]
    public static bool isTimeUp;
    [System.NonSerialized]
    public static bool isLevelFailed;
    [System.NonSerialized]
    public static bool playOnce;
    [System.NonSerialized]
    public static bool isLevelComp;
    [System.NonSerialized]
    public static bool showUnityAd;
    [System.NonSerialized]
    public static int carSpeed;
    [System.NonSerialized]
    public static int totTime;
    [System.NonSerialized]
    public static string bestTime;
    [System.NonSerialized]
    public static string gameTime;
    [System.NonSerialized]
    public static string speedText;
    [System.NonSerialized]
    public static string topTimeText;
    [System.NonSerialized]
    public static string congrateText;
    public Texture signalTexture1;
    public Texture signalTexture2;
    public Texture signalTexture3;
    public Texture signalTexture4;
    /// <summary>
    /// Growth offset for the fourth signal; reset to 0 on each countdown step below 5, and raised
    /// by 4 in every OnGUI call while counter is 4.
    /// </summary>
    public int oneI;
    private bool once;
    public GameObject quadBike;
    [System.NonSerialized]
    public static bool isPause;
    
    public LapTimer()
    {
        this.timer = -1;
        this.SW = Screen.width;
        this.SH = Screen.height;
        this.counter = -1;
    }

    public virtual void Start()
    {
        // These flags are static, so one value is shared by every instance and must be reset when
        // a race begins.
        LapTimer.playOnce = false;
        LapTimer.totTime = 0;
        LapTimer.isTimeUp = true;
        LapTimer.isLevelFailed = false;
        LapTimer.isLevelComp = false;
        // "start" is kept from the last race, so it is cleared here and the clock waits for it.
        PlayerPrefs.SetString("start", string.Empty);
        this.StartCoroutine(this.countDownStart());
        // The best time is stored as whole seconds; a missing key gives 0 and so "00:00".
        this.setBestMinSec(PlayerPrefs.GetInt("time", 0));
        LapTimer.bestTime = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, this.bestMin), ":"), this.bestSec);
    }

    public virtual void Update()
    {
        // Start clears "start"; the countdown or the Start line sets it to "1". The once flag keeps
        // startTimer from being started twice.
        if (PlayerPrefs.GetString("start", "1") == "1" && !this.once)
        {
            this.StartCoroutine(this.startTimer());
            this.once = true;
        }
        // playOnce makes this block run a single time per race, so topTimeText keeps the time from
        // the first frame the level is complete.
        if (LapTimer.isLevelComp && !LapTimer.playOnce)
        {
            LapTimer.playOnce = true;
            LapTimer.showUnityAd = true;
            LapTimer.topTimeText = LapTimer.gameTime;
            LapTimer.congrateText = "Congratulations! Level Complete";
            this.CancelInvoke("startTimer");
        }
        // Before the first tick minutes and seconds are still unset, so a fixed "00:00" is shown.
        if (LapTimer.totTime != 0)
        {
            LapTimer.gameTime = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, this.minutes), ":"), this.seconds);
        }
        else
        {
            LapTimer.gameTime = "00:00";
        }
        // Rounds to two decimals, then truncates: magnitude 4.567 gives 457 / 100 = 4.57, cast to
        // 4, shown as 8 and padded to "08".
        int speed = (int)(Mathf.Round(this.quadBike.rigidbody.velocity.magnitude * 100) / 100);
        int shownSpeed = speed * 2;
        if (shownSpeed <= 9)
        {
            LapTimer.speedText = RuntimeServices.op_Addition("0", shownSpeed);
        }
        else
        {
            LapTimer.speedText = RuntimeServices.op_Addition(string.Empty, shownSpeed);
        }
    }

    public virtual IEnumerator startTimer()
    {
        // The flag is tested before each wait, so if the level completes during a wait, totTime
        // still gains one more second before the loop exits.
        while (!LapTimer.isLevelComp)
        {
            yield return new WaitForSeconds(1);
            LapTimer.totTime = LapTimer.totTime + 1;
            this.setMinSec(LapTimer.totTime);
        }
    }

    public virtual void setMinSec(int time)
    {
        // Example: 125 seconds gives sec 5 and min 2, so "02" and "05". Minutes are not capped;
        // 6000 seconds gives "100".
        int sec = time % 60;
        if (sec <= 9)
        {
            this.seconds = RuntimeServices.op_Addition("0", sec);
        }
        else
        {
            this.seconds = RuntimeServices.op_Addition(string.Empty, sec);
        }
        int min = time / 60;
        if (min <= 9)
        {
            this.minutes = RuntimeServices.op_Addition("0", min);
        }
        else
        {
            this.minutes = RuntimeServices.op_Addition(string.Empty, min);
        }
    }

    /// <summary>
    /// Same formatting as setMinSec, but fills the best-time strings used by Start.
    /// </summary>
    public virtual void setBestMinSec(int btime)
    {
        int sec = btime % 60;
        if (sec <= 9)
        {
            this.bestSec = RuntimeServices.op_Addition("0", sec);
        }
        else
        {
            this.bestSec = RuntimeServices.op_Addition(string.Empty, sec);
        }
        int min = btime / 60;
        if (min <= 9)
        {
            this.bestMin = RuntimeServices.op_Addition("0", min);
        }
        else
        {
            this.bestMin = RuntimeServices.op_Addition(string.Empty, min);
        }
    }

    public virtual void OnGUI()
    {
        // The first three signals share one rect: left edge at 40% width, top at 30% height, sides
        // of 20% width, so the image is square and horizontally centred.
        if (this.counter == 1)
        {
            GUI.DrawTexture(new Rect(Screen.width * 0.4f, Screen.height * 0.3f, Screen.width * 0.2f, Screen.width * 0.2f), this.signalTexture1);
        }
        if (this.counter == 2)
        {
            GUI.DrawTexture(new Rect(Screen.width * 0.4f, Screen.height * 0.3f, Screen.width * 0.2f, Screen.width * 0.2f), this.signalTexture2);
        }
        if (this.counter == 3)
        {
            GUI.DrawTexture(new Rect(Screen.width * 0.4f, Screen.height * 0.3f, Screen.width * 0.2f, Screen.width * 0.2f), this.signalTexture3);
        }
        if (this.counter == 4)
        {
            // Each oneI++ adds one as it is read, so a call with oneI 0 gives x and y offsets 0
            // (integer halves), width +2 and height +3, and leaves oneI at 4.
            GUI.DrawTexture(new Rect(Screen.width * 0.45f - this.oneI++ / 2, Screen.height * 0.4f - this.oneI++ / 2, Screen.width * 0.1f + this.oneI++, Screen.height * 0.1f + this.oneI++), this.signalTexture4);
        }
    }

    public virtual IEnumerator countDownStart()
    {
        // From counter -1, ticks at 1 to 6 seconds raise it to 0 through 5; the seventh tick takes
        // the branch below, so the race clock starts about seven seconds after Start.
        while (this.counter < 6)
        {
            yield return new WaitForSeconds(1);
            if (this.counter < 5)
            {
                this.oneI = 0;
                this.counter = this.counter + 1;
                continue;
            }
            // Reaching 6 ends the loop, so the start steps run only once.
            this.counter = this.counter + 1;
            LapTimer.isTimeUp = false;
            LapTimer.isLevelFailed = false;
            PlayerPrefs.SetString("start", "1");
            this.CancelInvoke("countDownStart");
        }
    }

    public virtual void Main()
    {
    }
}
