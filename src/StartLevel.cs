/*
 * Publishes a StartEvent, which launches the ball and the flyers.
 */
using UnityEngine;

public class StartLevel : MonoBehaviour
{
    public void LevelStart()
    {
        EventBus.Publish(new StartEvent());
    }
}
