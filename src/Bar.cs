/*
 * Drives a UI fill bar: each frame, Value divided by Max, clamped to 0..1, becomes the horizontal
 * scale of the Current image. AddValue keeps Value within 0..Max, and the StartBar overloads show
 * the bar, either seeding Value or placing it over a world object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Bar : MonoBehaviour
{
    public event Action OverFlow;
    public event Action Empty;

    public int Value;

    public int Max = 1;

    public Image Border;

    public Image Current;

    private float rate;

    void Update()
    {
        rate = (float)Value / Max;

        // Empty fires on every frame that the bar stays at zero, not just once, and the same holds
        // for OverFlow at full.
        if (rate <= 0)
        {
            rate = 0;

            if (Empty != null)
            {
                Empty();
            }
        }

        if (rate >= 1)
        {
            rate = 1;

            if (OverFlow != null)
            {
                OverFlow();
            }
        }

        var scale = Current.gameObject.GetComponent<RectTransform>().localScale;

        Current.gameObject.GetComponent<RectTransform>().localScale = new Vector3(rate, scale.y, scale.z);
    }

    public void AddValue(int val)
    {
        if (Value + val > Max)
        {
            Value = Max;
        }
        else if (Value + val < 0)
        {
            Value = 0;
        }
        else
        {
            Value += val;
        }
    }

    public void StartBar(int val)
    {
        this.Value = val;

        this.rate = (float)Value / Max;

        this.Border.gameObject.SetActive(true);

        this.Current.gameObject.SetActive(true);
    }

    public void StartBar(Transform owner)
    {
        this.Border.gameObject.SetActive(true);

        this.Current.gameObject.SetActive(true);

        var screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, owner.position);

        // WorldToScreenPoint measures pixels from the bottom-left corner. Subtracting half the
        // root canvas size turns this into an offset from the centre: on a 1920x1080 canvas,
        // (960,540) becomes (0,0).
        this.Border.GetComponent<RectTransform>().anchoredPosition = screenPos - this.Current.transform.root.GetComponent<RectTransform>().sizeDelta / 2;
    }
}
