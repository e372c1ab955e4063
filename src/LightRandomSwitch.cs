using System;
using UnityEngine;

public class LightRandomSwitch : MonoBehaviour
{
	public float MinT;
	public float MaxT;

	private Animator ani;

	private float delayT1;
	private float delayT2;

	public bool lightSwitch;

	void Awake()
	{
		ani = GetComponent<Animator>();
	}

	void Start()
	{
		ani.SetBool("_switch", lightSwitch);
		// The first wait is drawn here; every later wait is redrawn each time the timer runs out.
		delayT2 = UnityEngine.Random.Range(MinT, MaxT);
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
			if (delayT1 < delayT2)
			{
				delayT1 += Time.deltaTime;
				return;
			}
			else
			{
				// When the wait ends, the current flag goes to the animator and then flips, so the
				// next expiry sends the opposite value.
				TurnSwitch(lightSwitch);
				delayT1 = 0;
				delayT2 = UnityEngine.Random.Range(MinT, MaxT);
				lightSwitch = false;
				return;
			}
		}

		if (!lightSwitch)
		{
			if (delayT1 < delayT2)
			{
				delayT1 += Time.deltaTime;
				return;
			}
			else
			{
				TurnSwitch(lightSwitch);
				delayT1 = 0f;
				delayT2 = UnityEngine.Random.Range(MinT, MaxT);
				lightSwitch = true;
			}
		}
	}
}
