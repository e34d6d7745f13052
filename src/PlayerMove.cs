/*
 * Moves the player's rigidbody on the ground plane from the Horizontal and Vertical axes on each
 * physics step, and flips the child sprites to face left or right. With isInertia it pushes with
 * forces and brakes when input stops; without it, it sets the velocity directly. While E is held,
 * no movement input is handled.
 */
using UnityEngine;

public class PlayerMove : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    public bool isInertia = true;

    //速度  
    public float speed = Assets.Config.InitialSpeed;
    public float slowSpeed = 6;
    void FixedUpdate()
    {
        if (Input.GetKey(KeyCode.E))
        {
            return;
        }

        if (Input.GetAxis("Horizontal") < 0)
        {
            var renderers = GetComponentsInChildren<SpriteRenderer>();

            foreach (var spriteRenderer in renderers)
            {
                spriteRenderer.flipX = true;
            }
        }
        else if (Input.GetAxis("Horizontal") > 0)
        {
            var renderers = GetComponentsInChildren<SpriteRenderer>();

            foreach (var spriteRenderer in renderers)
            {
                spriteRenderer.flipX = false;
            }
        }

        if (isInertia)
        {
            float dis;
            // When the input and the x velocity have opposite signs, the player is reversing, so
            // an extra push of input times slowSpeed helps it turn around.
            if (Input.GetAxis("Horizontal") * GetComponent<Rigidbody>().velocity.x < 0)
            {
                dis = Input.GetAxis("Horizontal") * slowSpeed;
                Vector3 speedVec3 = new Vector3(dis, 0, 0);
                GetComponent<Rigidbody>().AddForce(speedVec3);
            }
          

            Vector3 speedVec = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
            // Normalizing keeps diagonal input as strong as straight input, and zero input stays
            // zero.
            speedVec = speedVec.normalized;
            speedVec *= speed;
            GetComponent<Rigidbody>().AddForce(speedVec);

            if (Input.GetAxis("Horizontal") == 0 && Input.GetAxis("Vertical") == 0)
            {
                // With no input, a force against the horizontal velocity slows the body; with an x
                // velocity of 2 and a slowSpeed of 6, the force is -12.
                Vector3 decelerate = new Vector3(-GetComponent<Rigidbody>().velocity.x, 0, -GetComponent<Rigidbody>().velocity.z);
                decelerate *= slowSpeed;
                GetComponent<Rigidbody>().AddForce(decelerate);
            }
         
        }
        else
        {
            Vector3 speedVec = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
            speedVec = speedVec.normalized;
            speedVec *= speed;
            GetComponent<Rigidbody>().velocity = speedVec;
        }
    }
}
