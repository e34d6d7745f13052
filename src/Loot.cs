/*
 * A pickup that reacts to a WaveMain entering its trigger. Stone and Help loot is the wave's
 * NearBy item while they overlap, and other loot is picked up at once. Dispose hands its slot back
 * to the Generator and the global count, then destroys the parent object.
 */
using System;
using UnityEngine;

public class Loot : MonoBehaviour
{
    public LootType Type;

    public int Addon = 1;

    public Generator Generator;

    public Animator Animator;

    void OnTriggerEnter(Collider other)
    {
        var wave = other.transform.root.gameObject.GetComponent<WaveMain>();

        if (wave == null)
        {
            return;
        }

        if (this.Type == LootType.Stone || this.Type == LootType.Help)
        {
            wave.NearBy = this;
        }
        else
        {
            wave.PickUpWave(this);
        }
    }

    void OnTriggerExit(Collider other)
    {
        var wave = other.transform.root.gameObject.GetComponent<WaveMain>();

        if (wave == null)
        {
            return;
        }

        if (this.Type == LootType.Stone || this.Type == LootType.Help)
        {
            // Clears NearBy only if it still points here, so leaving this item keeps a newer
            // NearBy set by another item.
            if (wave.NearBy == this)
            {
                wave.NearBy = null;
            }
        }
    }

    public void Dispose()
    {
        this.Generator.CurrentCount--;
        Assets.DataManager.GlobalCount[Type]--;
        GameObject.Destroy(this.transform.parent.gameObject);
    }
}

public enum LootType
{
    Wave,
    Stone,
    Help,
    All
}
