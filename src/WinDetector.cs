/*
 * Publishes a WinEvent with the ball's try count once the layer 6 ball lies wholly inside this
 * trigger. It does not publish again until a ResetEvent clears won.
 */
using UnityEngine;

public class WinDetector : MonoBehaviour
{
    bool won;

    private void Awake()
    {
        EventBus.Subscribe<ResetEvent>(ResetWin);  
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.gameObject.layer==6 && !won)
        {
            if (IsWhollyInside(collision))
            {
                EventBus.Publish(new WinEvent(collision.gameObject.GetComponent<BallController>().tries));
                won = true;
            }
        }
    }

    private bool IsWhollyInside(Collider2D other)
    {
        Bounds bounds = GetComponent<Collider2D>().bounds;
        Bounds check = other.bounds;
        // For example, if the goal spans x 0 to 4 and the ball spans x 3 to 5, the test fails
        // because the ball's max corner lies outside.
        return bounds.Contains(check.min) && bounds.Contains(check.max);
    }

    private void ResetWin(ResetEvent e)
    {
        won = false;
    }
}
