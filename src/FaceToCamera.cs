using UnityEngine;

public class FaceToCamera : MonoBehaviour
{
    public Vector3 Normal = new Vector3(0, 1, 0);

    private Camera m_Camera;

    private Quaternion direction;
    // Use this for initialization
    void Start()
    {
        // Computed once here, so changing Normal after Start has no effect.
        direction = Quaternion.FromToRotation(new Vector3(0, 1, 0), Normal);
        m_Camera = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        transform.rotation = m_Camera.transform.rotation * direction;
    }
}
