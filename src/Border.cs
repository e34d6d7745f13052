/*
 * Wraps a WaveMain around the play area. When it enters a border trigger, it moves to the opposite
 * Config bound on one axis and keeps its other coordinates. Up and Down change z, so the field
 * lies on the x–z plane.
 */
using UnityEngine;

public class Border : MonoBehaviour
{
    public BorderType BorderType;

	// Use this for initialization
	void Start ()
	{
	}

    void OnTriggerEnter(Collider other)
    {
        // Uses the collider's root, so a hit on any child collider of the wave counts.
        var target = other.transform.root.gameObject.GetComponent<WaveMain>();

        if (target == null)
        {
            return;
        }

        var pos = target.transform.position;

        switch (BorderType)
        {
            case BorderType.Up:
                target.transform.position = new Vector3(pos.x, pos.y, Assets.Config.Down);
                break;
            case BorderType.Down:
                target.transform.position = new Vector3(pos.x, pos.y, Assets.Config.Up);
                break;
            case BorderType.Left:
                target.transform.position = new Vector3(Assets.Config.Right, pos.y, pos.z);
                break;
            case BorderType.Right:
                target.transform.position = new Vector3(Assets.Config.Left, pos.y, pos.z);
                break;
            default:
                break;
        }
    }
}

public enum BorderType
{
    Up,
    Down,
    Left,
    Right
}
