/*
 * Scene controller: registers itself as DataManager.Main, runs the HP and stone bars, plays
 * effects by resource name and turns keys into the player wave's rain and hold actions. HP falls
 * by 2 each second, and the end panel shows a win text on stone overflow or a lose text on empty
 * HP.
 */
using System;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using Assets;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class Main : MonoBehaviour
{
    public Bar HP;

    public GameObject[] Clouds;

    public GameObject[] Farmers;

    public Bar Stone;

    public GameObject[] Toments;

    public WaveMain Player;

    public GameObject EndPanel;

    public Sprite CropSprite1;
    public Sprite CropSprite2;

    public AudioSource Audio;

    public AudioSource BGM;

    private Sprite current;

    public GameObject Farmer;

    void Awake()
    {
        DataManager.Main = this;
        // Keeps the effect AudioSource's object alive, so it survives the scene reload that
        // Restart performs.
        DontDestroyOnLoad(Audio.gameObject);
    }

    public void Play(string audioName)
    {
        // Loads the clip by name from Resources/Audio, so each call replaces whatever effect was
        // playing.
        this.Audio.clip = Resources.Load<AudioClip>(string.Format("Audio/{0}", audioName));

        this.Audio.Play();
    }

    public void StopPlay(string audioName)
    {
        // Stops only if the current clip has that name, so a later effect that replaced it keeps
        // playing.
        if (this.Audio.clip.name == audioName)
        {
            this.Audio.Stop();
        }
    }

    // Use this for initialization
    void Start()
    {
        this.HP.StartBar(100);

        HP.Empty += HPOnEmpty;

        current = CropSprite1;

        this.Stone.StartBar(0);

        RefreshToments();

        Stone.OverFlow += StoneOnOverFlow;

        lastDecrementTime = Time.time;
    }

    /// <summary>
    /// 通过魂的个数刷新图腾数量
    /// </summary>
    public void RefreshToments()
    {
        for (int i = 0; i < Toments.Length; i++)
        {
            // Shows the first Stone.Value totems and hides the rest; with a value of 2 and four
            // totems, only indexes 0 and 1 are active.
            if (i < Stone.Value)
            {
                Toments[i].SetActive(true);
            }
            else
            {
                Toments[i].SetActive(false);
            }
        }
    }

    public void AddHP(int val)
    {
        HP.AddValue(val);

        // Float division chooses the sprite, so 49 of 100 gives 0.49, below 0.5, and picks
        // CropSprite2. The sprites are rewritten only when this choice differs from the cached
        // current one.
        var sprite = (float) HP.Value/HP.Max < 0.5f ? CropSprite2 : CropSprite1;

        if (sprite == current)
        {
            return;
        }

        foreach (var cloud in Clouds)
        {
            for (int j = 0; j < cloud.transform.parent.childCount; j++)
            {
                Transform child = cloud.transform.parent.GetChild(j);

                // The sprite goes to each cloud's siblings; the cloud itself is skipped.
                if (child == cloud.transform)
                {
                    continue;
                }

                child.gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
            }
        }

        current = sprite;
    }

    public void Restart() {
        SceneManager.LoadScene(0);
        DataManager.Init();
    }

    double lastDecrementTime;

    float lastCheckMoveAudioTime;

    private void StoneOnOverFlow()
    {
        Stone.OverFlow -= StoneOnOverFlow;
        EndPanel.SetActive(true);
        this.EndPanel.transform.FindChild("Text").gameObject.GetComponent<Text>().text = "/   You Reclaim Your Throne  /";
    }

    private void HPOnEmpty()
    {
        // Each end handler unsubscribes itself, so its panel text is set once.
        HP.Empty -= HPOnEmpty;
        EndPanel.SetActive(true);
        this.EndPanel.transform.FindChild("Text").gameObject.GetComponent<Text>().text = "/  You Perished  /";
    }

    // Update is called once per frame
    void Update()
    {
        HandleInput();

        // After more than one second, HP drops by 2; the timer restarts from now rather than
        // advancing by exactly one second.
        if (Time.time - lastDecrementTime > 1)
        {
            lastDecrementTime = Time.time;
            AddHP(-2);
        }
    }

    void HandleInput()
    {
        // While E is held, rain starts only inside a close-sea zone, in Normal state and with
        // Waveness above 1. Once the state is Raining, the checks stop further calls.
        if (Input.GetKey(KeyCode.E))
        {
            if (!Location.InCloseSea)
            {
                return;
            }

            if (Player.State != WaveState.Normal)
            {
                return;
            }

            if (Player.Waveness <= 1)
            {
                return;
            }

            Player.BeginRain();
        }
        else if (Input.GetKeyUp(KeyCode.E))
        {
            if (Player.State != WaveState.Raining)
            {
                return;
            }

            Player.EndRain();
        }
        else
        {
            // Any frame with E neither held nor just released ends a rain that is still running.
            if (Player.State == WaveState.Raining)
            {
                Player.EndRain();
            }

            // Releasing Space picks up nearby loot from Normal or lets go of it from Holding, and
            // skips the move-sound check for that frame.
            if (Input.GetKeyUp(KeyCode.Space))
            {
                if (Player.State == WaveState.Normal)
                {
                    if (Player.NearBy != null)
                    {
                        Player.BeginHold();
                    }
                }
                else if (Player.State == WaveState.Holding)
                {
                    Player.EndHold();
                }

                return;
            }

            // At most once per second, while a move key is held, the move sound plays with a
            // one-in-two chance.
            if (Time.time - lastCheckMoveAudioTime > 1)
            {
                lastCheckMoveAudioTime = Time.time;

                if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.S))
                {
                    var r = new Random();
                    if (r.NextDouble() < 0.5)
                    {
                        this.Play("move");
                    }
                }
            }
        }
    }
}
