// Stand-in for the publisher SDK's NotificationCenter: observers by notification name, posts call them.
using System;
using System.Collections.Generic;

public class NotificationCenter
{
    private static NotificationCenter instance;

    private readonly Dictionary<string, List<Delegate>> observers = new Dictionary<string, List<Delegate>>();

    public static NotificationCenter Instance
    {
        get { return instance ?? (instance = new NotificationCenter()); }
    }

    public void AddObserver(Delegate handler, string notificationName)
    {
        List<Delegate> list;
        if (!observers.TryGetValue(notificationName, out list))
        {
            observers[notificationName] = list = new List<Delegate>();
        }
        list.Add(handler);
    }

    public void RemoveObserver(Delegate handler, string notificationName)
    {
        List<Delegate> list;
        if (observers.TryGetValue(notificationName, out list))
        {
            list.Remove(handler);
        }
    }

    public void PostNotification(string notificationName, string argument)
    {
        List<Delegate> list;
        if (!observers.TryGetValue(notificationName, out list))
        {
            return;
        }
        foreach (var handler in list.ToArray())
        {
            handler.DynamicInvoke(argument);
        }
    }
}
