/*
 * Holds a heat value on an object. Each write to Heat that exceeds MaxHeat fires either the
 * OnMaxHeat gameplay effect or an execution of the chosen GameplayExecution type, then plays the
 * optional FMOD sound.
 */
using System;
using NEON.Framework;
using NEON.Framework.GamePlay;
using UnityEngine;

namespace NEON.Game.Elements
{
    public class Element : MonoBehaviour
    {
        public float currentHeat;
        public GameplayEffect OnMaxHeat;

        [TypeReferences.ClassExtends(typeof(GameplayExecution))]
        public TypeReferences.ClassTypeReference OnMaxHeatEx;
        GameplayExecution OnMaxHeatExe;
        public Framework.GamePlay.Tag tag;
        [FMODUnity.EventRef]
        public string SfxOnMaxHeat;

        public bool OnMaxUseEffect = true;
        public float HeatDecay = 10;
        public float MaxHeat = 100;
        public float Heat
        {
            get => currentHeat;
            set
            {
                currentHeat = value;
                // Checked on every set and the value is stored unclamped. Example: with MaxHeat
                // 100, setting 120 stores 120 and fires, and every later write above 100 fires
                // again.
                if (currentHeat > MaxHeat)
                {
                    if (OnMaxUseEffect)
                        gameObject.AddGameplayEffect(OnMaxHeat);
                    else
                    {
                        if(OnMaxHeatExe==null)
                        {
                            // Created on first use and reused afterwards; Activator needs the
                            // chosen type to have a parameterless constructor.
                            OnMaxHeatExe= Activator.CreateInstance(OnMaxHeatEx) as GameplayExecution;
                        }
                        OnMaxHeatExe.Execute(this, null);
                    }
                    if (SfxOnMaxHeat.Length > 0)
                        FMODUnity.RuntimeManager.PlayOneShot(SfxOnMaxHeat);
                }
            }
        }
    }
}
