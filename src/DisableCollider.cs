/*
 * Acts as a finish trigger that records which of three AI cars, identified by tag, and the player
 * have entered it. The player's rank is fixed on entry from how many AI flags are already set.
 * Update then shows that rank through finish.Position and stores StartRace as 0. It also switches
 * off each AI object group once that car has reached the trigger and its shared lap count is
 * exactly 2. Start reactivates all groups and clears the flags and ranks.
 */
using System;
using UnityEngine;

[Serializable]
public class DisableCollider : MonoBehaviour
{
    public GameObject[] AI1;

    public GameObject[] AI2;

    public GameObject[] AI3;

    public bool playerreached;

    public bool isreached1;

    public bool isreached2;

    public bool isreached3;

    [System.NonSerialized]
    public static int playerRank;

    public int spareRankA;

    public int spareRankB;

    public int spareRankC;

    public virtual void Start()
    {
        isreached1 = false;
        isreached2 = false;
        isreached3 = false;
        // playerRank is static, so every instance and any other reader share it; Start zeroes it
        // along with the three spare ranks.
        playerRank = spareRankA = spareRankB = spareRankC = 0;
        for (int i = 0; i < AI1.Length; i++)
            AI1[i].SetActive(true);
        for (int j = 0; j < AI2.Length; j++)
            AI2[j].SetActive(true);
        for (int k = 0; k < AI3.Length; k++)
            AI3[k].SetActive(true);
    }

    public virtual void Update()
    {
        // The lap count must equal 2 exactly, so a car that reached the trigger at another count
        // keeps its objects active.
        if (laps.AI1Laps == 2 && isreached1)
        {
            for (int i = 0; i < AI1.Length; i++)
                AI1[i].SetActive(false);
        }
        if (laps.AI2Laps == 2 && isreached2)
        {
            for (int j = 0; j < AI2.Length; j++)
                AI2[j].SetActive(false);
        }
        if (laps.AI3Laps == 2 && isreached3)
        {
            for (int k = 0; k < AI3.Length; k++)
                AI3[k].SetActive(false);
        }
        // This runs every frame once the player has reached the trigger. The number and suffix
        // are joined as text, so rank 1 becomes "1ST". A rank outside 1–4 leaves finish.Position
        // unchanged.
        if (playerreached && playerRank == 1)
        {
            finish.Position = 1 + "ST";
            PlayerPrefs.SetInt("StartRace", 0);
        }
        if (playerreached && playerRank == 2)
        {
            finish.Position = 2 + "ND";
            PlayerPrefs.SetInt("StartRace", 0);
        }
        if (playerreached && playerRank == 3)
        {
            finish.Position = 3 + "RD";
            PlayerPrefs.SetInt("StartRace", 0);
        }
        if (playerreached && playerRank == 4)
        {
            finish.Position = 4 + "TH";
            PlayerPrefs.SetInt("StartRace", 0);
        }
    }

    public virtual void OnTriggerEnter(Collider box)
    {
        if (box.gameObject.tag == "PlayerCar")
        {
            playerreached = true;
            // The rank is one more than the number of AI flags already set: if AI1 and AI3 entered
            // first, the rank is 3. The AI flags below are set after this block, and a later
            // player entry recomputes the rank from the current flags.
            if (!isreached1 && !isreached2 && !isreached3) playerRank = 1;
            if (isreached1 && isreached2 && isreached3) playerRank = 4;
            if (isreached1 && isreached2 && !isreached3) playerRank = 3;
            if (isreached1 && isreached3 && !isreached2) playerRank = 3;
            if (isreached2 && isreached3 && !isreached1) playerRank = 3;
            if (isreached1 && !isreached2 && !isreached3) playerRank = 2;
            if (isreached2 && !isreached1 && !isreached3) playerRank = 2;
            if (isreached3 && !isreached1 && !isreached2) playerRank = 2;
        }
        // Repeat entries by the same car only set its flag to true again.
        if (box.gameObject.tag == "AI1") isreached1 = true;
        if (box.gameObject.tag == "AI2") isreached2 = true;
        if (box.gameObject.tag == "AI3") isreached3 = true;
    }

    public virtual void Main()
    {
    }
}
