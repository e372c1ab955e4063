/*
 * Runs a developer console that opens on a ShowConsole button press, switches input to UI mode
 * while open, and restores the earlier input mode on cancel. Each Return press splits the typed
 * line on spaces and runs the command registered under the first word, with the remaining words as
 * arguments. It then appends a timestamped line to the output with the command's result, the
 * exception text, or the unknown word.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NEON.Framework;
using NEON.Game.Managers;
using Rewired;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using InputManager = NEON.Game.Managers.InputManager;

namespace NEON.Framework
{
    public class InGameConsole : PersistentService
    {
        /// <summary>
        /// A command receives the words after its name; when there are none it gets an empty array.
        /// </summary>
        public delegate string ConsoleCommand(params string[] s);
        private readonly Dictionary<string, ConsoleCommand> commands = new Dictionary<string, ConsoleCommand>();
        private bool isOpen;
        public TMP_InputField Input;
        protected InputManager InputManager;
        public TMP_Text output;

        /// <summary>
        /// Input mode restored on cancel; captured only when the console opens from closed, so
        /// pressing the button again while open keeps the first one.
        /// </summary>
        private InputModes tempMode = InputModes.Character;


        protected override void Awake()
        {
            base.Awake();
            output.text = "";
        }

        /// <summary>
        /// Waits for Global before resolving services; the closing OnCancel hides the panel and
        /// switches input to this field's starting value, Character.
        /// </summary>
        private IEnumerator Start()
        {
            while (Global.Instance == null) yield return null;
            InputManager = Global.GetService<InputManager>();
            ReInput.players.SystemPlayer.AddInputEventDelegate(ShowConsole, UpdateLoopType.Update,
                InputActionEventType.ButtonJustPressed, "ShowConsole");
            RegisterCommand("HelloWorld", s => "Hello World");
            OnCancel();
        }

        private void ShowConsole(InputActionEventData d)
        {
            GetComponentInChildren<CanvasGroup>().alpha = 1;
            // The console may already be in UI mode here; reading the mode only when closed keeps
            // UI from being saved as the mode to restore.
            if (!isOpen) tempMode = InputManager.InputMode;
            InputManager.SwitchInputMode(InputModes.UI);
            Input.text = "";
            isOpen = true;
        }

        public void OnCancel()
        {
            print("cancel");
            Input.DeactivateInputField();
            GetComponentInChildren<CanvasGroup>().alpha = 0;
            InputManager.SwitchInputMode(tempMode);
            isOpen = false;
        }

        private void ProcessCommand()
        {
            if (Input.text == "") return;
            var txt = Input.text;
            Input.text = "";
            // Splitting on single spaces keeps empty words, so "cmd  x" passes an empty string and
            // then x.
            var pieces = txt.Split(' ');
            if (commands.TryGetValue(pieces[0], out var com))
                try
                {
                    if (pieces.Length > 1)
                    {
                        var p = pieces.Skip(1).ToArray();
                        output.text += $"\n{DateTime.Now} : {com(p)}";
                    }
                    else
                    {
                        output.text += $"\n{DateTime.Now} : {com()}";
                    }
                }
                catch (Exception e)
                {
                    output.text += $"\n{DateTime.Now} : {e}";
                }
            else
                output.text += $"\n{DateTime.Now} : {pieces[0]}";
        }

        private void Update()
        {
            if (!isOpen) return;
            // Focus is reclaimed every frame while open.
            Input.ActivateInputField();
            if (ReInput.players.SystemPlayer.GetButtonDown("Back"))
            {
                OnCancel();
                return;
            }
            if (ReInput.controllers.Keyboard.GetKeyDown(KeyCode.Return))
            {
                ProcessCommand();
            }
        }

        /// <summary>
        /// Registering an existing name replaces its callback.
        /// </summary>
        public void RegisterCommand(string eventstr, ConsoleCommand callback)
        {
            commands[eventstr] = callback;
        }
    }
}
