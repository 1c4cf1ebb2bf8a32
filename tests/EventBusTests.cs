/*
 * Checks that EventBus delivers a published event only to handlers subscribed for that event's
 * type, and that a handler whose object was destroyed before the publish is not called. Parallel
 * test runs are turned off because the bus and the host scene are shared static state, and the
 * first test destroys its listener's object at the end for the same reason.
 */
using UnityEngine;
using Xunit;

// EventBus and the scene are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EventBusTests
{
    private class Listener : MonoBehaviour
    {
        public int starts;
        public int resets;

        public void OnStart(StartEvent e) => starts++;
        public void OnReset(ResetEvent e) => resets++;
    }

    [Fact]
    public void EventReachesOnlySubscribersOfItsOwnType()
    {
        var listener = new GameObject("Listener").AddComponent<Listener>();
        EventBus.Subscribe<StartEvent>(listener.OnStart);
        EventBus.Subscribe<ResetEvent>(listener.OnReset);

        EventBus.Publish(new StartEvent());

        Assert.Equal(1, listener.starts);
        Assert.Equal(0, listener.resets);
        Object.Destroy(listener.gameObject);
    }

    [Fact]
    public void SubscriberWhoseObjectWasDestroyedIsDroppedAndNotCalled()
    {
        var listener = new GameObject("Listener").AddComponent<Listener>();
        EventBus.Subscribe<StartEvent>(listener.OnStart);
        Object.Destroy(listener.gameObject);

        EventBus.Publish(new StartEvent());

        Assert.Equal(0, listener.starts);
    }
}
