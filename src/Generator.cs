/*
 * Spawns copies of a loot prefab at random points inside a disc around itself, once at start and
 * then every Interval seconds. A spawn is skipped while this generator holds MaxCount live items
 * or the type has reached its global cap. Each spawn raises both counts, and Loot.Dispose lowers
 * them again. Wave loot also starts wandering.
 */
using UnityEngine;

public class Generator : MonoBehaviour
{
    public int CurrentCount;

    public int MaxCount = 10;

    public float Radius = 1f;

    public float Interval = 2f;

    public GameObject Loot;

    public Loot LootTemplate;

    private double lastCheckTime;

    private void Awake()
    {
        // The Loot component sits on a child named GameObject, so reading it from the prefab gives
        // the type without spawning one.
        this.LootTemplate = this.Loot.transform.FindChild("GameObject").GetComponent<Loot>();
    }

    // Use this for initialization
    void Start()
    {
        lastCheckTime = Time.time;

        transform.localScale = new Vector3(2 * Radius, 0, 2 * Radius);

        Generate();
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time - lastCheckTime > Interval)
        {
            lastCheckTime = Time.time;
            Generate();
        }
    }

    private void Generate()
    {
        if (CurrentCount >= MaxCount)
        {
            return;
        }

        if (Assets.Config.GlobalMaxCount.ContainsKey(LootTemplate.Type) && Assets.DataManager.GlobalCount[LootTemplate.Type] >= Assets.Config.GlobalMaxCount[LootTemplate.Type])
        {
            return;
        }

        var random = Assets.Utils.GetRandomPositionInAnnulus(transform.position, 0, Radius);

        var loot = Instantiate(Loot);
        loot.transform.position = random;

        loot.transform.FindChild("GameObject").GetComponent<Loot>().Generator = this;

        Assets.DataManager.GlobalCount[LootTemplate.Type]++;

        CurrentCount++;

        if (LootTemplate.Type == LootType.Wave)
        {
            loot.GetComponent<RandomMove>().BeginRandomMove();
        }
    }
}
