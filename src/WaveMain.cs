/*
 * Player wave with three states. Picking up wave loot raises Waveness, which lowers move speed and
 * swaps the visible sprite group. Rain drains Waveness in steps to refill the controller's HP.
 * Holding parents a loot under Hold until EndHold releases it or a land zone calls Drop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets;
using UnityEngine;
using Random = UnityEngine.Random;

public class WaveMain : MonoBehaviour
{
    public float pressTime = 0.3f;//按下时间
    public int AddHp = 1;

    public float wavenessDecr = Config.WavenessDecr;

    /// <summary>
    /// 波涛等级
    /// </summary>
    public float waveness = 1;

    /// <summary>
    /// Writes through this property keep PlayerMove.speed in step with the level.
    /// </summary>
    public float Waveness
    {
        get { return waveness; }
        set
        {
            this.waveness = value;
            RefreshSpeed();
        }
    }

    public Transform Hold;
    public Loot NearBy;
    public PlayerMove Move;
    Loot holding;
    public SpriteRenderer[] SpriteRenderers;
    public WaveState State;

    private void Awake()
    {
        Move = GetComponent<PlayerMove>();
        RefreshSpeed();
    }

    public void PickUpWave(Loot loot)
    {
        // At WavenessMax or above, the loot stays where it is and nothing plays.
        if (Waveness >= Config.WavenessMax)
        {
            return;
        }

        DataManager.Main.Play("pick_wave");
        RefreshWaveness(this.Waveness, Waveness + 1);
        Waveness++;

        loot.Dispose();
    }

    private void RefreshSpeed()
    {
        // Speed drops by one for each level started; Waveness 2.3 ceils to 3, giving InitialSpeed
        // minus 3.
        Move.speed = Config.InitialSpeed - (float) Math.Ceiling(Waveness);
    }

    public void Drop(Vector3 pos)
    {
        if (State != WaveState.Holding || holding == null)
        {
            return;
        }

        // A stone adds one stone point and refreshes the totems, while a help loot spawns a farmer
        // and adds its Addon to HP. Either way, the loot is then disposed instead of being
        // released.
        if (holding.Type == LootType.Stone)
        {
            DataManager.Main.Play("drop_stone");
            DataManager.Main.Play("build");
            DataManager.Main.Stone.AddValue(1);
            DataManager.Main.RefreshToments();
        }
        else if (holding.Type == LootType.Help)
        {
            HelpComplete(pos);

            DataManager.Main.Play("drop_help");
            DataManager.Main.AddHP(holding.Addon);
        }

        State = WaveState.Normal;
        holding.Dispose();
    }

    private void HelpComplete(Vector3 pos)
    {
        var farmer = Instantiate(DataManager.Main.Farmer);
        farmer.transform.position = pos;

        farmer.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);

        farmer.GetComponent<Animator>().SetInteger("State", 1);

        farmer.AddComponent<DestroyWhenOutOfView>();
    }

    private void RefreshWaveness(float oldVal, float newVal)
    {
        // Sprite groups are children named by the ceiled level, so going from 1.5 to 2.5 switches
        // from group "2" to group "3".
        var oldWaveBorder = Mathf.CeilToInt(oldVal);
        var newWaveBorder = Mathf.CeilToInt(newVal);

        var flip = false;

        foreach (var spriteRenderer in this.SpriteRenderers)
        {
            // The flip is read from the renderers two levels under the old group, so the newly
            // shown group keeps facing the same way.
            if (spriteRenderer.transform.parent.parent.name == oldWaveBorder.ToString())
            {
                flip = spriteRenderer.flipX;
            }
        }

        var father = this.transform.FindChild("GameObject");

        for (int i = 0; i < father.childCount; i++)
        {
            var child = father.GetChild(i);

            if (child.name == newWaveBorder.ToString())
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }

        foreach (var spriteRenderer in this.SpriteRenderers)
        {
            spriteRenderer.flipX = flip;
        }
    }

    public void BeginRain()
    {
        Log.Debug("BeginRain");

        // Stops any earlier rain loop so that two never run at once.
        if (rainCoroutine != null)
        {
            StopCoroutine(rainCoroutine);
        }

        DataManager.Main.Clouds.ForeachDo(c =>
        {
            c.SetActive(true);
        });

        DataManager.Main.Farmers.ForeachDo(f =>
        {
            f.GetComponent<Animator>().SetInteger("State", 1);
        });

        DataManager.Main.Play("rain");

        State = WaveState.Raining;
        rainCoroutine = StartCoroutine(Rain());
    }

    public void EndRain()
    {
        Log.Debug("EndRain");

        if (rainCoroutine != null)
        {
            StopCoroutine(rainCoroutine);
            rainCoroutine = null;
        }

        DataManager.Main.Clouds.ForeachDo(c =>
        {
            c.SetActive(false);
        });

        DataManager.Main.Farmers.ForeachDo(f =>
        {
            f.GetComponent<Animator>().SetInteger("State", 0);
        });

        DataManager.Main.StopPlay("rain");

        State = WaveState.Normal;
    }

    Coroutine rainCoroutine;

    IEnumerator Rain()
    {
        float lastCheckTime = Time.time;

        while (true)
        {
            if (Waveness <= 1)
            {
                break;
            }

            // Every pressTime seconds, Waveness falls by wavenessDecr and HP rises by AddHp. At
            // 0.3 s, a one-second hold gives about three steps.
            if (Time.time - lastCheckTime > pressTime)
            {
                lastCheckTime = Time.time;
                RefreshWaveness(this.Waveness, Waveness - wavenessDecr);
                Waveness -= wavenessDecr;//每次减0.1,直到没有  
                DataManager.Main.AddHP(AddHp);
            }
            yield return null;
        }

        // Once Waveness reaches 1 or lower, the loop ends the rain itself: clouds hide, farmers
        // stop and the state returns to Normal.
        EndRain();
    }

    public void BeginHold()
    {
        Log.Debug("BeginHold");

        if (holdCoroutine != null)
        {
            StopCoroutine(holdCoroutine);
        }

        State = WaveState.Holding;

        // NearBy is used as it is; Main checks it for null before calling.
        holding = NearBy;

        if (holding.Type == LootType.Help)
        {
            DataManager.Main.Play("pick_help");
        }
        else if (holding.Type == LootType.Stone)
        {
            DataManager.Main.Play("pick_stone");
        }

        holding.Animator.SetInteger("State", 1);

        holding.transform.parent.SetParent(Hold);
        // Zeroing first places the parent at Hold, and the next line then shifts it by the gap
        // between Hold and the loot's Bottom child. A kinematic rigidbody keeps physics from
        // pulling it away.
        holding.transform.parent.localPosition = Vector3.zero;

        holding.transform.parent.localPosition = this.Hold.position - holding.transform.FindChild("Bottom").position;

        holding.transform.parent.GetComponent<Rigidbody>().isKinematic = true;

        holdCoroutine = StartCoroutine(HoldRoutine());
    }

    public void EndHold()
    {
        Log.Debug("EndHold");

        if (holdCoroutine != null)
        {
            StopCoroutine(holdCoroutine);
            holdCoroutine = null;
        }

        if (holding.Type == LootType.Help)
        {
            DataManager.Main.Play("drop_help");
        }
        else if (holding.Type == LootType.Stone)
        {
            DataManager.Main.Play("drop_stone");
        }

        holding.Animator.SetInteger("State", 0);

        // Detaching the loot and turning physics back on lets it fall where it was released.
        holding.transform.parent.SetParent(null);
        holding.transform.parent.GetComponent<Rigidbody>().isKinematic = false;

        State = WaveState.Normal;
    }

    Coroutine holdCoroutine;

    IEnumerator HoldRoutine()
    {
        // Does nothing except wait each frame, giving BeginHold and EndHold a handle to stop.
        while (true)
        {
            yield return null;
        }
    }
}

public enum WaveState
{
    Normal,
    Holding,
    Raining
}
