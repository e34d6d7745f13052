/*
 * Marks scene zones by type. Close-sea zones share a static count of how many of them hold a wave
 * object, which InCloseSea exposes, and land zones make a holding wave drop its load where the
 * collision touched. Every instance shares these counters.
 */
using System;
using UnityEngine;

public class Location : MonoBehaviour
{
    public static int MaxCloseSeaCount;//领海区域最大出现数量
    private static int EnterCount;

    public LocationType Type;

    // Use this for initialization
    void Awake()
    {
        switch (Type)
        {
            case LocationType.CloseSea:
                MaxCloseSeaCount++;
                // Each close-sea zone raises the shared zone total on Awake but also resets the
                // shared enter count to zero.
                EnterCount = 0;
                break;
        }
    }

    void OnCollisionEnter(Collision other)
    {
        switch (Type)
        {
            case LocationType.Land:
                // The WaveMain is looked up on the root object, so a hit on any child collider of
                // the wave counts.
                var wave = other.transform.root.gameObject.GetComponent<WaveMain>();

                if (wave != null && wave.State == WaveState.Holding)
                {
                    wave.Drop(other.contacts[0].point);
                }
                break;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        var wave = other.transform.root.gameObject.GetComponent<WaveMain>();

        if (wave == null)
        {
            return;
        }

        switch (Type)
        {
            case LocationType.CloseSea:
                EnterCount++;
                CheckRange();
                break;
        }
    }

    void OnTriggerExit(Collider other)
    {
        var wave = other.transform.root.gameObject.GetComponent<WaveMain>();

        if (wave == null)
        {
            return;
        }

        switch (Type)
        {
            case LocationType.CloseSea:
                EnterCount--;
                CheckRange();
                break;
        }
    }

    /// <summary>
    /// 检查领海数量上下限，是否有差异
    /// </summary>
    private void CheckRange()
    {
        // Clamps the shared count to 0..MaxCloseSeaCount; with two zones, three enters and no
        // exits leave it at 2.
        if (EnterCount < 0)
        {
            EnterCount = 0;
        }

        if (EnterCount > MaxCloseSeaCount)
        {
            EnterCount = MaxCloseSeaCount;
        }
    }

    public static bool InCloseSea
    {
        get { return EnterCount > 0; }
    }
}

public enum LocationType
{
    CloseSea,
    Land
}
