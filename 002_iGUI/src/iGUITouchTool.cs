/*
 * Classifies swipe gestures from touches. GestureManager.pushTouch keeps the most recent
 * frameBufferCount touches in a FixedQueue and derives displacement, elapsed time and velocity
 * over them. It then asks each recognitor in turn and stores the 1-based index of the first match
 * as gestureId, or 0 when none match. init must run before pushTouch to create the queue and the
 * four recognitors, whose order matches the SwipeRight to SwipeDown constants.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace iGUI
{
public class FixedQueue<T>
{
    int size;
    LinkedList<T> list = new LinkedList<T>();
    public FixedQueue(int capacity) { size = capacity; }
    /// <summary>
    /// Newest items go at First, and when the count exceeds capacity the oldest is dropped from
    /// Last.
    /// </summary>
    public void Queue(T element) {
        list.AddFirst(element);
        if (list.Count > size) {
            list.RemoveLast();
        }
    }

    public LinkedListNode<T> First{get{return list.First; }}
    public LinkedListNode<T> Last {get{return list.Last; }}

    public void Clear()
    {
        list.Clear();
    }
    public int Count
    {
        get
        {
            return list.Count;
        }
    }
}

public abstract class GestureRecognitor
{
    public abstract bool validateGesture();
}

public class SwipeRight : GestureRecognitor
{
    public override bool validateGesture()
    {
        // Matches when velocity x is below -400 and more than five times the vertical speed in
        // magnitude. The other three recognitors use the same rule on their own axis and sign.
        return (GestureManager.velocityVector.x < -400 && GestureManager.velocityVector.x < Mathf.Abs(GestureManager.velocityVector.y) * -5);
    }
}

public class SwipeLeft : GestureRecognitor
{
    public override bool validateGesture()
    {
        return (GestureManager.velocityVector.x > 400 && GestureManager.velocityVector.x > Mathf.Abs(GestureManager.velocityVector.y) * 5);
    }
}

public class SwipeUp : GestureRecognitor
{
    public override bool validateGesture()
    {
        return (GestureManager.velocityVector.y > 400 && GestureManager.velocityVector.y > Mathf.Abs(GestureManager.velocityVector.x) * 5);
    }
}

public class SwipeDown : GestureRecognitor
{
    public override bool validateGesture()
    {
        return (GestureManager.velocityVector.y < -400 && GestureManager.velocityVector.y < Mathf.Abs(GestureManager.velocityVector.x) * -5);
    }
}

public class GestureManager
{
    public static int SwipeRight = 1;
    public static int SwipeLeft = 2;
    public static int SwipeUp = 3;
    public static int SwipeDown = 4;

    /// <summary>
    /// Read only in init, so a change takes effect at the next init.
    /// </summary>
    public static int frameBufferCount = 3;
    private static int gestureIdPool = 1;
    private static int m_gestureId = 0;
    private static FixedQueue<Touch> m_touchQueue;
    private static Vector2 m_velocityVector;
    private static Vector2 m_totalDeltaPosition;
    private static float m_totalDeltaTime;

    private static List<GestureRecognitor> recognitors = new List<GestureRecognitor>();

    public static int gestureId
    {
        get
        {
            return m_gestureId;
        }
    }
    public static FixedQueue<Touch> touchQueue
    {
        get
        {
            return m_touchQueue;
        }
    }


    public static Vector2 velocityVector
    {
        get
        {
            return m_velocityVector;
        }
    }

    public static Vector2 totalDeltaPosition
    {
        get
        {
            return m_totalDeltaPosition;
        }
    }

    public static float totalDeltaTime
    {
        get
        {
            return m_totalDeltaTime;
        }
    }

    internal static void init()
    {
        m_touchQueue = new FixedQueue<Touch>(frameBufferCount);
        recognitors.Clear();
        recognitors.Add(new SwipeRight());
        recognitors.Add(new SwipeLeft());
        recognitors.Add(new SwipeUp());
        recognitors.Add(new SwipeDown());
    }

    internal static int getUniqueId()
    {
        // Ids start at 1 and increase by one per call.
        return gestureIdPool++;
    }

    internal static void pushTouch(Touch touch)
    {
        // gestureId is reset on every push. A Began touch restarts the queue, so no gesture is
        // reported at the start of a touch.
        m_gestureId = 0;
        if (touch.phase == TouchPhase.Began)
        {
            m_touchQueue.Clear();
            m_touchQueue.Queue(touch);
        }
        else
        {
            m_touchQueue.Queue(touch);

            // The total time sums deltaTime over every queued touch, including the Began touch.
            m_totalDeltaTime = 0;
            LinkedListNode<Touch> node = m_touchQueue.First;
            while (node != null)
            {
                m_totalDeltaTime += node.Value.deltaTime;

                node = node.Next;
            }

            // Below 0.01 s of total time, all three results are zeroed.
            if (m_totalDeltaTime > 0.01f)
            {
                // Last is the oldest touch and First the newest, so this is oldest minus newest.
                // After the y flip, x stays opposite to the motion while y follows it. For
                // example, oldest (100,100) and newest (300,100) over 0.1 s give velocity
                // (-2000,0), which SwipeRight accepts.
                m_totalDeltaPosition = m_touchQueue.Last.Value.position - m_touchQueue.First.Value.position;
                //velocity as distance over time
                m_velocityVector = m_totalDeltaPosition / m_totalDeltaTime;
                //invert y axis coordinate system
                m_velocityVector.y *= -1;
            }
            else
            {
                m_totalDeltaPosition = Vector2.zero;
                m_totalDeltaTime = 0;
                m_velocityVector = Vector2.zero;
            }

            // i follows the order set in init, 1 to 4, and the first recognitor that matches wins.
            int i = 1;
            foreach (GestureRecognitor recognitor in recognitors)
            {
                if (recognitor.validateGesture())
                {
                    m_gestureId = i;
                    break;
                }
                i++;
            }
        }
    }
}

}
