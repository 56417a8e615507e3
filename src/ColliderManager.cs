/*
 * Forwards this collider's trigger enter and exit callbacks to two public delegates, so other
 * objects can react to its contacts without subclassing it.
 */
using System;
using UnityEngine;

public class ColliderManager : GeneralObj
{

    public Action<Collider> OnTriggerEnterEvent, OnTriggerExitEvent;

    protected void OnTriggerEnter(Collider other) {
        if (OnTriggerEnterEvent != null)
            OnTriggerEnterEvent(other);
    }

    protected void OnTriggerExit(Collider other)
    {
        if (OnTriggerExitEvent != null)
            OnTriggerExitEvent(other);
    }
}
