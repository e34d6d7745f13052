using UnityEngine;

public class DestroyWhenOutOfView : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
}
