using UnityEngine;

public class HideMeshOnPlay : MonoBehaviour
{
    public HideMeshOnPlay()
    {
        
    }

    // Use this for initialization
    void Start()
    {
        GetComponent<MeshRenderer>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
