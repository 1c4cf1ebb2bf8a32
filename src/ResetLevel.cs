/*
 * Publishes a ResetEvent or an EraseEvent, one for each public method.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetLevel : MonoBehaviour
{
    public void ResetBall()
    {
        EventBus.Publish(new ResetEvent());
    }

    public void EraseLines()
    {
        EventBus.Publish(new EraseEvent());
    }
}
