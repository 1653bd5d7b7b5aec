/*
 * A non-generic subclass of UnityEvent<string>, usable as a closed event type for string payloads.
 */
using UnityEngine;
using UnityEngine.Events;

public class SUnityEvent : UnityEvent<string>
{

};
