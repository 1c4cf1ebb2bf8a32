using UnityEngine;

public class BallController : MonoBehaviour
{
    [SerializeField] private Transform startPos;
    private Rigidbody2D rigid;
    public int tries;

    private void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
        // The ball stays kinematic, so gravity does not move it, until a StartEvent arrives.
        rigid.isKinematic = true;
        transform.position=startPos.position;

        EventBus.Subscribe<ResetEvent>(ResetBall);
        EventBus.Subscribe<StartEvent>(StartMoving);
        EventBus.Subscribe<WinEvent>(ResetTries);
    }

    public void ResetBall(ResetEvent e)
    {
        // Velocity is cleared before the move so the next start begins from rest.
        rigid.velocity = Vector2.zero;
        transform.position = startPos.position;
        rigid.isKinematic = true;
    }

    public void StartMoving(StartEvent e)
    {
        rigid.isKinematic = false;
        tries++;
    }

    public void ResetTries(WinEvent e)
    {
        tries = 0;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Touching a layer 11 body fails the try that StartEvent counted and sends every listener
        // back to its start state.
        if (collision.gameObject.layer == 11)
        {
            EventBus.Publish(new ResetEvent());
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Entering a layer 16 trigger fails the try in the same way as a layer 11 collision.
        if (collision.gameObject.layer == 16)
        {
            EventBus.Publish(new ResetEvent());
        }
    }
}
