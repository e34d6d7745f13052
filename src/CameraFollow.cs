using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    private Transform player;
    public Vector3 offset;

    // Use this for initialization  
    void Start()
    {
        player = GameObject.Find("Wave").transform;
        //通过运行之前摄像机的位置即主角位置相减得偏移量  
        offset = transform.position - player.position;
    }

    // Update is called once per frame  
    void Update()
    {
        transform.position = player.position + offset;
    }
}
