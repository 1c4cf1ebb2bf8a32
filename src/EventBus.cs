/*
 * Gives a static publish and subscribe hub keyed by event type. Subscribe appends a callback to
 * that type's list. Publish calls each live callback in subscription order and unsubscribes those
 * whose target is null or a destroyed Unity object. None of the subscribers in the other files
 * unsubscribe themselves, so Publish's cleanup is what removes them once their objects are
 * destroyed. The event classes carry no data except WinEvent's try count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventBus
{
    public const bool DEBUG_MODE = false;
    private static Dictionary<Type, IList> _topics = new Dictionary<Type, IList>();

    public static void Publish<T>(T published_event)
    {
        var topic = typeof(T);
        if (_topics.ContainsKey(topic))
        {
            // Publish walks a copy, so a callback may subscribe or unsubscribe during dispatch
            // without changing the list being iterated.
            List<Subscription<T>> subscriptions = new List<Subscription<T>>(_topics[topic].Cast<Subscription<T>>());
            List<Subscription<T>> defunct = new List<Subscription<T>>();
            foreach (Subscription<T> subscription in subscriptions)
            {
                // Equals(null) catches components that Unity has destroyed, which compare equal to
                // null even though the reference is still set.
                if (subscription.callback.Target == null || subscription.callback.Target.Equals(null))
                {
                    defunct.Add(subscription);
                }
                else
                {
                    subscription.callback(published_event);
                }
            }

            foreach (Subscription<T> subscription in defunct)
            {
                Unsubscribe(subscription);
            }
        }
    }

    public static Subscription<T> Subscribe<T>(Action<T> callback)
    {
        Type topic = typeof(T);
        Subscription<T> subscription = new Subscription<T>(callback);

        if (!_topics.ContainsKey(topic))
        {
            // Each topic's list is created with its own Subscription<T> type, so the Cast in
            // Publish matches.
            _topics[topic] = new List<Subscription<T>>();
        }

        _topics[topic].Add(subscription);

        return subscription;
    }

    public static void Unsubscribe<T>(Subscription<T> subscription)
    {
        Type topic = typeof(T);
        if (_topics.ContainsKey(topic) && _topics[topic].Count > 0)
        {
            _topics[topic].Remove(subscription);
        }
    }
}

public class Subscription<T>
{
    public Subscription(Action<T> _callback)
    {
        callback = _callback;
        
    }
    ~Subscription()
    {
        EventBus.Unsubscribe<T>(this);
    }

    public Action<T> callback { get; private set; }
}

public class ResetEvent
{
    public ResetEvent()
    {
        
    }
}

public class StartEvent
{
    public StartEvent()
    {
        
    }
}

public class EraseEvent
{
    public EraseEvent()
    {
        
    }
}

public class WinEvent
{
    /// <summary>
    /// This holds BallController.tries at the moment of the win.
    /// </summary>
    public int tries;
    public WinEvent(int in_tries)
    {
        tries= in_tries;
    }
}
