/*
 * Toggles an animator's "_switch" flag after random delays between MinT and MaxT, drawing a new
 * delay after each toggle.
 */
using System;
using UnityEngine;

public class LightRandomSwitch : MonoBehaviour
{
	public float MinT;
	public float MaxT;

	private Animator ani;

	private float elapsed;
	private float delay;

	public bool lightSwitch;

	void Awake()
	{
		ani = GetComponent<Animator>();
	}

	void Start()
	{
		ani.SetBool("_switch", lightSwitch);
		delay = UnityEngine.Random.Range(MinT, MaxT);
	}


	void TurnSwitch(bool isOn)
	{
		ani.SetBool("_switch", isOn);
		return;
	}

	// Update is called once per frame
	void Update()
	{
		if (lightSwitch)
		{
			if (elapsed < delay)
			{
				elapsed += Time.deltaTime;
				return;
			}
			else
			{
				// The animator receives the field's current value, and then the field flips.
				// Starting from true, the first expiry sends true again and the next one sends
				// false.
				TurnSwitch(lightSwitch);
				elapsed = 0;
				delay = UnityEngine.Random.Range(MinT, MaxT);
				lightSwitch = false;
				return;
			}
		}

		if (!lightSwitch)
		{
			if (elapsed < delay)
			{
				elapsed += Time.deltaTime;
				return;
			}
			else
			{
				TurnSwitch(lightSwitch);
				elapsed = 0f;
				delay = UnityEngine.Random.Range(MinT, MaxT);
				lightSwitch = true;
			}
		}
	}
}
