/*
 * Acts as the finish-line trigger. It counts laps for the player and three AI cars, stops each car
 * once its count passes 2, and runs the end of the race. OnTriggerEnter raises the counters and
 * sets CarEnd for the player. Update then holds the player's car, logs a game-over event once,
 * stores a new per-track best time from PosScript.timer and counts timer down. When timer drops
 * below zero, OnGUI pauses the game, shows the results from CalcPosition.position and sets one of
 * Pos1 to Pos4, which the next Update turns into a single cash prize. Settings and progress pass
 * through PlayerPrefs keys.
 */
using System;
using UnityEngine;

[Serializable]
public class finish : MonoBehaviour
{
    /// <summary>
    /// Set by OnTriggerEnter when the player's count passes 2, and cleared by either results
    /// button; while true, Update brakes the player and checks the best time every frame.
    /// </summary>
    public bool CarEnd;

    public Texture GameOver;

    public GUISkin MenuSkin;

    public bool GameOverAdd;

    public AICarScript AI1;

    public AICarScript AI2;

    public AICarScript AI3;

    /// <summary>
    /// Indexed by the "Vehicle" preference, so it needs an entry for every index that preference
    /// can hold.
    /// </summary>
    public CarControl[] CarCtrl;

    /// <summary>
    /// Supplies the elapsed race time (timer), compared against the record, and its text
    /// (RaceTime), shown on the results screen.
    /// </summary>
    public CalcPosition PosScript;

    public bool LevelClear;

    /// <summary>
    /// Static, so the placing text outlives this instance; it is written only once the results
    /// screen is showing.
    /// </summary>
    [NonSerialized]
    public static string Position;

    public GUIStyle Posfont;

    public GUIStyle RaceFont;

    public float mints;

    public float secs;

    public int Tracks;

    public int AI1Laps;

    public int AI2Laps;

    public int AI3Laps;

    public int CarLaps;

    public bool DeathAd;

    public float BoxTimer;

    public float timer;

    /// <summary>
    /// Reloaded every frame from the current track's key, so a value set in the inspector is
    /// overwritten.
    /// </summary>
    public float BestTimer;

    public string BestTime;

    public bool Pos1;

    public bool Pos2;

    public bool Pos3;

    public bool Pos4;

    /// <summary>
    /// Despite its name, guards all four payouts, so only one prize is paid per scene load.
    /// </summary>
    public bool Pos1Flag;

    /// <summary>
    /// DeathAd and Pos1Flag start true so the GameOver event with the LevelClear write, and the
    /// prize payout, each happen once per scene load; BoxTimer keeps the trigger off for 20
    /// seconds; timer is the 2-second delay before results show.
    /// </summary>
    public finish()
    {
        DeathAd = true;
        BoxTimer = 20F;
        timer = 2F;
        Pos1Flag = true;
    }

    public virtual void Start()
    {
        LevelClear = false;
        // Time scale and listener volume are global and keep their values across scene loads, so
        // the zeroes set by the results screen are undone here.
        AudioListener.volume = 1F;
        Time.timeScale = 1F;
        // Laps counters start at 1 when "Laps" is 1 and at 2 otherwise, and a car stops once its
        // count exceeds 2, so "Laps" == 1 means two crossings (the HUD shows laps out of 2) and
        // any other value means one.
        if (PlayerPrefs.GetInt("Laps") == 1)
        {
            AI1Laps = 1;
            AI2Laps = 1;
            AI3Laps = 1;
            CarLaps = 1;
        }
        else
        {
            AI1Laps = 2;
            AI2Laps = 2;
            AI3Laps = 2;
            CarLaps = 2;
        }
    }

    public virtual void Update()
    {
        // OnGUI keeps setting the same Pos flag every frame, but the first payout clears Pos1Flag.
        // For example, a second place adds 500 to AvailCash once, and later frames add nothing.
        if (Pos1 && Pos1Flag)
        {
            PlayerPrefs.SetInt("StartRace", 0);
            PlayerPrefs.SetInt("AvailCash", PlayerPrefs.GetInt("AvailCash") + 1000);
            Pos1 = false;
            Pos1Flag = false;
        }
        if (Pos2 && Pos1Flag)
        {
            PlayerPrefs.SetInt("StartRace", 0);
            PlayerPrefs.SetInt("AvailCash", PlayerPrefs.GetInt("AvailCash") + 500);
            Pos2 = false;
            Pos1Flag = false;
        }
        if (Pos3 && Pos1Flag)
        {
            PlayerPrefs.SetInt("StartRace", 0);
            PlayerPrefs.SetInt("AvailCash", PlayerPrefs.GetInt("AvailCash") + 300);
            Pos3 = false;
            Pos1Flag = false;
        }
        if (Pos4 && Pos1Flag)
        {
            PlayerPrefs.SetInt("StartRace", 0);
            PlayerPrefs.SetInt("AvailCash", PlayerPrefs.GetInt("AvailCash") + 100);
            Pos4 = false;
            Pos1Flag = false;
        }
        // After clamping to 0, the next frame goes negative again, so the collider is re-enabled
        // every frame. While time is paused, deltaTime is 0 and BoxTimer stays at 0.
        BoxTimer -= Time.deltaTime;
        if (BoxTimer < 0)
        {
            gameObject.collider.enabled = true;
            BoxTimer = 0F;
        }
        Posfont.normal.textColor = Color.white;
        // The casts truncate: on a screen 1280 pixels wide, 44.8 gives size 44 and 57.6 gives 57.
        Posfont.fontSize = (int)(Screen.width * 0.035F);
        RaceFont.normal.textColor = Color.white;
        RaceFont.fontSize = (int)(Screen.width * 0.045F);
        // A track with no stored record gets 9999 seconds written, so any finished time beats it.
        // A "Tracks" value other than 1 to 3 leaves BestTimer as it was.
        if (PlayerPrefs.GetInt("Tracks") == 1)
        {
            if (!PlayerPrefs.HasKey("T1BestTimer"))
            {
                BestTimer = 9999F;
                PlayerPrefs.SetFloat("T1BestTimer", BestTimer);
                Debug.Log("BestTimer is empty");
            }
            else if (PlayerPrefs.HasKey("T1BestTimer"))
            {
                BestTimer = PlayerPrefs.GetFloat("T1BestTimer");
            }
        }
        else if (PlayerPrefs.GetInt("Tracks") == 2)
        {
            if (!PlayerPrefs.HasKey("T2BestTimer"))
            {
                BestTimer = 9999F;
                PlayerPrefs.SetFloat("T2BestTimer", BestTimer);
                Debug.Log("BestTimer is empty");
            }
            else if (PlayerPrefs.HasKey("T2BestTimer"))
            {
                BestTimer = PlayerPrefs.GetFloat("T2BestTimer");
            }
        }
        else if (PlayerPrefs.GetInt("Tracks") == 3)
        {
            if (!PlayerPrefs.HasKey("T3BestTimer"))
            {
                BestTimer = 9999F;
                PlayerPrefs.SetFloat("T3BestTimer", BestTimer);
                Debug.Log("BestTimer is empty");
            }
            else if (PlayerPrefs.HasKey("T3BestTimer"))
            {
                BestTimer = PlayerPrefs.GetFloat("T3BestTimer");
            }
        }
        if (CarEnd)
        {
            // DeathAd is cleared right after, so the analytics event and the LevelClear write
            // happen on the first CarEnd frame only.
            if (DeathAd)
            {
                if (GoogleAnalyticsV3.instance)
                {
                    GoogleAnalyticsV3.instance.LogEvent("Turbo Car City Nitro Racing 3D", "GamePlay", "GameOver", 1L);
                }
                PlayerPrefs.SetInt("LevelClear", 1);
                DeathAd = false;
            }
            // Two seconds of game time pass before OnGUI shows the results. Once that screen
            // pauses time, deltaTime is 0 and timer stops moving.
            timer -= Time.deltaTime;
            // Full brake and steering input keep the finished player car held in place for the
            // rest of the scene.
            CarCtrl[PlayerPrefs.GetInt("Vehicle")].brakeInput = 1;
            CarCtrl[PlayerPrefs.GetInt("Vehicle")].steerInput = 1;
            // The first finish that finds no "BestTime" key only creates it. Because CarEnd stays
            // set, the comparison below runs on the next frame.
            if (PlayerPrefs.HasKey("BestTime"))
            {
                // The comparison is strict, so an equal time is not a record. For example, with
                // 95.0 stored, a race of 88.2 stores 88.2 and the text "1:28".
                if (!(PosScript.timer >= BestTimer) && PlayerPrefs.GetInt("Tracks") == 1)
                {
                    BestTimer = PosScript.timer;
                    mints = Mathf.Floor(BestTimer / 60F);
                    // Whole seconds, as the race time shows them: 75.4 s is shown as "1:15".
                    secs = Mathf.Floor(BestTimer % 60F);
                    // Minutes have no padding and seconds take two digits: 65 seconds gives
                    // "1:05".
                    BestTime = string.Format("{0:0}:{1:00}", mints, secs);
                    PlayerPrefs.SetString("T1BestTime", BestTime);
                    PlayerPrefs.SetFloat("T1BestTimer", BestTimer);
                    Debug.Log("Timer is greater than past Timer");
                    PlayerPrefs.SetInt("StartRace", 0);
                }
                else if (!(PosScript.timer >= BestTimer) && PlayerPrefs.GetInt("Tracks") == 2)
                {
                    BestTimer = PosScript.timer;
                    mints = Mathf.Floor(BestTimer / 60F);
                    secs = Mathf.Floor(BestTimer % 60F);
                    BestTime = string.Format("{0:0}:{1:00}", mints, secs);
                    PlayerPrefs.SetString("T2BestTime", BestTime);
                    PlayerPrefs.SetFloat("T2BestTimer", BestTimer);
                    Debug.Log("Timer is greater than past Timer");
                    PlayerPrefs.SetInt("StartRace", 0);
                }
                else if (!(PosScript.timer >= BestTimer) && PlayerPrefs.GetInt("Tracks") == 3)
                {
                    BestTimer = PosScript.timer;
                    mints = Mathf.Floor(BestTimer / 60F);
                    secs = Mathf.Floor(BestTimer % 60F);
                    BestTime = string.Format("{0:0}:{1:00}", mints, secs);
                    PlayerPrefs.SetString("T3BestTime", BestTime);
                    PlayerPrefs.SetFloat("T3BestTimer", BestTimer);
                    Debug.Log("Timer is greater than past Timer");
                    PlayerPrefs.SetInt("StartRace", 0);
                }
                else
                {
                    // No new record: the stored time and text stay as they were, and only
                    // StartRace is reset.
                    if (PlayerPrefs.GetInt("Tracks") == 1)
                    {
                        PlayerPrefs.GetString("T1BestTime");
                        Debug.Log("Past timer is greater");
                        PlayerPrefs.SetInt("StartRace", 0);
                    }
                    else if (PlayerPrefs.GetInt("Tracks") == 2)
                    {
                        PlayerPrefs.GetString("T2BestTime");
                        Debug.Log("Past timer is greater");
                        PlayerPrefs.SetInt("StartRace", 0);
                    }
                    else if (PlayerPrefs.GetInt("Tracks") == 3)
                    {
                        PlayerPrefs.GetString("T3BestTime");
                        Debug.Log("Past timer is greater");
                        PlayerPrefs.SetInt("StartRace", 0);
                    }
                }
            }
            else if (!PlayerPrefs.HasKey("BestTime"))
            {
                PlayerPrefs.SetString("BestTime", "9:00");
                PlayerPrefs.SetInt("StartRace", 0);
            }
        }
    }

    /// <summary>
    /// Counters are raised before the stop checks, so a car is braked on the crossing that pushes
    /// its count past 2.
    /// </summary>
    public virtual void OnTriggerEnter(Collider box)
    {
        // Outside scene 3, a player crossing counts only while "LClaer" is at least 1, and
        // counting resets it to 0. Another crossing therefore counts only after LClaer is raised
        // again. In scene 3, every player crossing counts.
        if (Application.loadedLevel != 3 && box.gameObject.tag == "Player" && PlayerPrefs.GetInt("LClaer") >= 1)
        {
            CarLaps++;
            PlayerPrefs.SetInt("LClaer", 0);
        }
        if (Application.loadedLevel == 3 && box.gameObject.tag == "Player")
        {
            CarLaps++;
            PlayerPrefs.SetInt("LClaer", 0);
        }
        // AI counters rise on every trigger entry by a collider with that tag, with no further
        // guard.
        if (box.gameObject.tag == "AI1")
        {
            AI1Laps++;
        }
        if (box.gameObject.tag == "AI2")
        {
            AI2Laps++;
        }
        if (box.gameObject.tag == "AI3")
        {
            AI3Laps++;
        }
        // The stop checks run on every entry by any collider, so a car already past 2 is stopped
        // again each time something crosses. With "Laps" at 1, AI1Laps goes 1, 2, 3, and the
        // second crossing stops it.
        if (AI1Laps > 2)
        {
            Debug.Log("AI1 Stopped");
            GameObject.Find("AI1").GetComponent<AICarScript>().wheelFL.steerAngle = 45F;
            GameObject.Find("AI1").GetComponent<AICarScript>().wheelFR.steerAngle = 45F;
            GameObject.Find("AI1").GetComponent<AICarScript>().wheelFL.brakeTorque = 50F;
            GameObject.Find("AI1").GetComponent<AICarScript>().wheelFR.brakeTorque = 50F;
            GameObject.Find("AI1").GetComponent<AICarScript>().wheelRL.brakeTorque = 50F;
            GameObject.Find("AI1").GetComponent<AICarScript>().wheelRR.brakeTorque = 50F;
            // Disabling the component stops Unity from calling its Update and similar callbacks.
            AI1.enabled = false;
        }
        if (AI2Laps > 2)
        {
            // AI2 is turned the other way from AI1, while AI3 below gets double the brake torque
            // and no steering.
            GameObject.Find("AI2").GetComponent<AICarScript>().wheelFL.steerAngle = -45F;
            GameObject.Find("AI2").GetComponent<AICarScript>().wheelFR.steerAngle = -45F;
            GameObject.Find("AI2").GetComponent<AICarScript>().wheelFL.brakeTorque = 50F;
            GameObject.Find("AI2").GetComponent<AICarScript>().wheelFR.brakeTorque = 50F;
            GameObject.Find("AI2").GetComponent<AICarScript>().wheelRL.brakeTorque = 50F;
            GameObject.Find("AI2").GetComponent<AICarScript>().wheelRR.brakeTorque = 50F;
            AI2.enabled = false;
        }
        if (AI3Laps > 2)
        {
            GameObject.Find("AI3").GetComponent<AICarScript>().wheelFL.brakeTorque = 100F;
            GameObject.Find("AI3").GetComponent<AICarScript>().wheelFR.brakeTorque = 100F;
            GameObject.Find("AI3").GetComponent<AICarScript>().wheelRL.brakeTorque = 100F;
            GameObject.Find("AI3").GetComponent<AICarScript>().wheelRR.brakeTorque = 100F;
            AI3.enabled = false;
        }
        // The player's end of race only sets CarEnd; braking, records and the results screen
        // follow from Update and OnGUI.
        if (CarLaps > 2)
        {
            PlayerPrefs.SetInt("StartRace", 0);
            CarEnd = true;
        }
    }

    public virtual void OnGUI()
    {
        // OnGUI can run several times per frame, and each call resets StartRace to 0.
        PlayerPrefs.SetInt("StartRace", 0);
        print(PlayerPrefs.GetInt("StartRace"));
        GUI.skin = MenuSkin;
        // The results screen is drawn only after timer, counted down in Update once CarEnd is set,
        // falls below zero.
        if (timer < 0)
        {
            AudioListener.volume = 0F;
            // A position outside 1 to 4 sets no Pos flag and leaves Position unchanged, so no
            // prize is paid.
            if (CalcPosition.position == 1)
            {
                Pos1 = true;
                Position = 1 + "ST";
            }
            else if (CalcPosition.position == 2)
            {
                Pos2 = true;
                Position = 2 + "ND";
            }
            else if (CalcPosition.position == 3)
            {
                Pos3 = true;
                Position = 3 + "RD";
            }
            else if (CalcPosition.position == 4)
            {
                Pos4 = true;
                Position = 4 + "TH";
            }
            PlayerPrefs.SetInt("Renew", 1);
            // Disabling the player's controller, then setting time scale to 0, pauses driving and
            // physics behind the results screen.
            CarCtrl[PlayerPrefs.GetInt("Vehicle")].enabled = false;
            Time.timeScale = 0F;
            // Every rectangle is a fraction of the screen size, so the layout scales with
            // resolution.
            GUI.DrawTexture(new Rect(0F, 0F, Screen.width, Screen.height), GameOver);
            GUI.Label(new Rect(Screen.width * 0.36F, Screen.height * 0.44F, Screen.width * 0.4F, Screen.height * 0.3F), Position, Posfont);
            GUI.Label(new Rect(Screen.width * 0.35F, Screen.height * 0.51F, Screen.width * 0.4F, Screen.height * 0.3F), PosScript.RaceTime, Posfont);
            // Shows the stored record text for the current track, which Update writes when a new
            // best is set.
            if (PlayerPrefs.GetInt("Tracks") == 1)
            {
                GUI.Label(new Rect(Screen.width * 0.35F, Screen.height * 0.57F, Screen.width * 0.4F, Screen.height * 0.3F), PlayerPrefs.GetString("T1BestTime"), Posfont);
            }
            else if (PlayerPrefs.GetInt("Tracks") == 2)
            {
                GUI.Label(new Rect(Screen.width * 0.35F, Screen.height * 0.57F, Screen.width * 0.4F, Screen.height * 0.3F), PlayerPrefs.GetString("T2BestTime"), Posfont);
            }
            else if (PlayerPrefs.GetInt("Tracks") == 3)
            {
                GUI.Label(new Rect(Screen.width * 0.35F, Screen.height * 0.57F, Screen.width * 0.4F, Screen.height * 0.3F), PlayerPrefs.GetString("T3BestTime"), Posfont);
            }
            // These labels match the amounts Update adds to AvailCash for each position.
            if (CalcPosition.position == 1)
            {
                GUI.Label(new Rect(Screen.width * 0.32F, Screen.height * 0.65F, Screen.width * 0.4F, Screen.height * 0.3F), "$1000", Posfont);
            }
            else if (CalcPosition.position == 2)
            {
                GUI.Label(new Rect(Screen.width * 0.34F, Screen.height * 0.65F, Screen.width * 0.4F, Screen.height * 0.3F), "$500", Posfont);
            }
            else if (CalcPosition.position == 3)
            {
                GUI.Label(new Rect(Screen.width * 0.34F, Screen.height * 0.65F, Screen.width * 0.4F, Screen.height * 0.3F), "$300", Posfont);
            }
            else if (CalcPosition.position == 4)
            {
                GUI.Label(new Rect(Screen.width * 0.34F, Screen.height * 0.65F, Screen.width * 0.4F, Screen.height * 0.3F), "$100", Posfont);
            }
            GUI.Label(new Rect(Screen.width * 0.01F, Screen.height * 0.04F, Screen.width * 0.4F, Screen.height * 0.3F), "RACE       COMPLETED", RaceFont);
            PlayerPrefs.SetInt("StartRace", 0);
            if (LevelClear)
            {
                PlayerPrefs.SetInt("LevelClear", 1);
                LevelClear = false;
            }
            // The buttons have empty text and take their look from MenuSkin.customStyles entries 8
            // and 9, which must exist. Restart resets the global time scale and volume before
            // reloading this scene.
            if (GUI.Button(new Rect(Screen.width * 0.6F, Screen.height * 0.37F, Screen.width * 0.28F, Screen.height * 0.16F), string.Empty, MenuSkin.customStyles[8]))
            {
                Time.timeScale = 1F;
                CarEnd = false;
                AudioListener.volume = 1F;
                PlayerPrefs.SetInt("StartRace", 0);
                // The code after LoadLevel still runs in this call, so the analytics event is
                // still logged.
                Application.LoadLevel(Application.loadedLevel);
                if (GoogleAnalyticsV3.instance)
                {
                    GoogleAnalyticsV3.instance.LogEvent("Turbo Car City Nitro Racing 3D", "GamePlay", "Restart", 1L);
                }
            }
            // Main menu: resets the same global state as Restart, then loads scene index 1.
            if (GUI.Button(new Rect(Screen.width * 0.6F, Screen.height * 0.6F, Screen.width * 0.28F, Screen.height * 0.16F), string.Empty, MenuSkin.customStyles[9]))
            {
                CarEnd = false;
                Time.timeScale = 1F;
                AudioListener.volume = 1F;
                PlayerPrefs.SetInt("StartRace", 0);
                Application.LoadLevel(1);
                if (GoogleAnalyticsV3.instance)
                {
                    GoogleAnalyticsV3.instance.LogEvent("Turbo Car City Nitro Racing 3D", "GamePlay", "MainMenu", 1L);
                }
            }
        }
    }
    public virtual void Main()
    {
    }
}
