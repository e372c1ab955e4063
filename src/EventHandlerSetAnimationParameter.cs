/*
 * On activation, writes one animator parameter, using either a fixed value or a random one between
 * ValueMin and ValueMax.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class EventHandlerSetAnimationParameter : EventHandler
{
	public Animator Animator;
	public ParameterType Type;
	[InfoBox("Min 和 Max 不一致的话，将使用随机数值", InfoMessageType.Info)]
	public float ValueMin;
	public float ValueMax;

	public string ParameterName = "";

	public enum ParameterType
	{
		Bool, 
		Trigger,
		Int,
		Float,
	}

	public override void OnActivated()
	{
		// With no animator assigned, activation does nothing.
		if (Animator)
		{
			float value = ValueMin;
			if (ValueMin != ValueMax)
			{
				value = Random.Range(ValueMin, ValueMax);
			}
			switch (Type)
			{
				case ParameterType.Bool:
					// Any positive value gives true. Zero and negatives give false.
					Animator.SetBool(ParameterName, value > 0);
					break;
				case ParameterType.Trigger:
					Animator.SetTrigger(ParameterName);
					break;
				case ParameterType.Int:
					// The cast truncates toward zero, so 2.9 becomes 2 and -1.5 becomes -1.
					Animator.SetInteger(ParameterName, (int)value);
					break;
				case ParameterType.Float:
					Animator.SetFloat(ParameterName, value);
					break;
			}
		}
	}
}
