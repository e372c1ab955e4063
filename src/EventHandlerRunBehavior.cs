/*
 * Enables the assigned behavior tree each time this handler is activated.
 */
using BehaviorDesigner.Runtime;
using Sirenix.OdinInspector;
using UnityEngine;

public class EventHandlerRunBehavior : EventHandler
{
	public BehaviorTree Behavior;
	public override void OnActivated()
	{
		Behavior.EnableBehavior();
	}
}
