using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Raised with the bomb and the parent it had when its time ran out.
/// </summary>
[Serializable]
public class TimingBombEvent : UnityEvent<TimingBomb, Transform>
{
}
