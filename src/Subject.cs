/*
 * Keeps one lazily created Subject whose observer list receives each event kind, plus an optional
 * hashtable of parameters, in the order observers were added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Subject
{
    public enum SubjectEvent
    {
        LOGIN,
        CHANGE_SCENE,
        CHANGE_FRIEND_DATA,
        CHANGE_DATA,
        CHANGE_MASTER_DATA,
        ACTIVATE_SCENE,
        GET_RESPONSE,
    }

    protected List<Observer> _observers;
    
    protected static Subject instance;

    /// <summary>
    /// Private, so the only instance is the one created by GetInstance.
    /// </summary>
    private Subject()
    {
        _observers = new List<Observer>();
    }

    public static Subject GetInstance()
    {
        if (instance == null)
        {
            instance = new Subject();
        }
        return instance;
    }

    public void AddObserver(Observer o) 
    {
        // No duplicate check, so an observer added twice gets every event twice.
        _observers.Add(o);
    }

    public void Notify(SubjectEvent e, Hashtable p = null)
    {
        foreach (Observer o in _observers)
        {
            // p is null whenever the caller omits it.
            o.Update(e, p);
        }
    }
}
