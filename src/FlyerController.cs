/*
 * Steers a flyer toward the object named "Ball", but moves it only after a StartEvent and while a
 * raycast reaches the ball. Update recomputes both directions each frame and turns the flyer when
 * the ball is seen. FixedUpdate sets or zeroes the velocity. A ResetEvent stops it and puts it
 * back at startPos.
 */
using UnityEngine;

public class FlyerController : MonoBehaviour
{
    [SerializeField] private Transform startPos;
    [SerializeField] private float moveSpeed = 4f;
    [SerializeField] private LayerMask layers;
    [SerializeField] private Transform raycastOrigin;

    private Vector2 direction=Vector2.up;
    private Vector2 rayDirection=Vector2.up;
    private Rigidbody2D rigid;

    private bool started;

    private void Awake()
    {
        EventBus.Subscribe<StartEvent>(StartMoving);
        EventBus.Subscribe<ResetEvent> (StopMoving);

        rigid = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        GetDirectionToBall();
    }

    private void FixedUpdate()
    {
        if (started && SeesBall())
        {
            rigid.velocity = direction * moveSpeed;
        }
        else
        {
            rigid.velocity = Vector2.zero;
        }
        // Before the start it keeps facing the ball whether or not the ball is seen.
        if(!started)
        {
            Rotate();
        }
    }

    private void GetDirectionToBall()
    {
        GameObject ball = GameObject.Find("Ball");
        if(ball!=null)
        {
            direction=(ball.transform.position-transform.position).normalized;
            // The ray starts from raycastOrigin, so its direction is computed apart from the
            // body's own direction.
            rayDirection=(ball.transform.position-raycastOrigin.position).normalized;
            if(SeesBall())
            {
                Rotate();
            }
        }
    }

    private void Rotate()
    {
        float angle=Vector2.Angle(Vector2.up, direction);
        // For example, direction (1,0) gives an angle of 90 and a cross z of -1, so the rotation
        // is -90 and the body's up axis points right.
        float sign=Mathf.Sign(Vector3.Cross(Vector2.up,direction).z);
        transform.rotation = Quaternion.Euler(0f, 0f, sign * angle);
    }

    private bool SeesBall()
    {
        // Only the first hit in the mask counts: the ball is on layer 6, and any other masked body
        // hit first blocks sight.
        var hit=Physics2D.Raycast(raycastOrigin.position, rayDirection, Mathf.Infinity, layers);
        if(hit.collider==null)
        {
            return false;
        }
        if(hit.collider.gameObject.layer==6)
        {
            return true;
        }
        return false;
    }

    private void StartMoving(StartEvent e)
    {
        started = true;
    }

    private void StopMoving(ResetEvent e)
    {
        started = false;
        transform.position = startPos.position;
    }
}
