/*
 * Moves a body at a constant speed and reverses it on contact with layers 3, 11 or 12 or with
 * drawn lines on layers 13 to 15. A drawn line shorter than minLineLength is destroyed instead and
 * does not turn it.
 */
using UnityEngine;

public class ObstacleController : MonoBehaviour
{
    [SerializeField] private float moveSpeed=2;
    [SerializeField] private Vector2 direction=Vector2.right;
    [SerializeField] private float minLineLength = 0.5f;

    private Rigidbody2D rigid;

    private void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        // Velocity is set every physics step, so a collision changes its travel only through the
        // direction flip.
        rigid.velocity = direction * moveSpeed;
    }

    public void ChangeDirection()
    {
        direction = -direction;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.layer==13||collision.gameObject.layer==14 ||collision.gameObject.layer==15)
        {
            // Every object on layers 13 to 15 is assumed to carry a LineLength.
            if(collision.gameObject.GetComponent<LineLength>().length<minLineLength)
            {
                Destroy(collision.gameObject);
                return;
            }
        }
        if(collision.gameObject.layer==3 || collision.gameObject.layer==11 ||collision.gameObject.layer==12||
          collision.gameObject.layer==13 || collision.gameObject.layer == 14 || collision.gameObject.layer == 15)
        {
            ChangeDirection();
        }
    }
}
