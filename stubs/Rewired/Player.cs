// Stand-in for Rewired (input plug-in): Player, its input event delegates, polling and controller maps.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public sealed class Player
    {
        sealed class Registration
        {
            public Action<InputActionEventData> Callback;
            public string ActionName;
        }

        readonly List<Registration> registrations = new List<Registration>();

        internal Player(int id)
        {
            this.id = id;
        }

        public int id { get; }
        public ControllerHelper controllers { get; } = new ControllerHelper();

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop,
            InputActionEventType eventType, string actionName)
        {
            registrations.Add(new Registration { Callback = callback, ActionName = actionName });
        }

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop,
            InputActionEventType eventType, string actionName, object[] arguments)
        {
            AddInputEventDelegate(callback, updateLoop, eventType, actionName);
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback)
        {
            registrations.RemoveAll(r => r.Callback == callback);
        }

        // a press lasts one frame: it is just pressed, pressed and single-pressed on that frame; only the
        // actions of the enabled maps count
        public bool GetButtonDown(string actionName)
        {
            return ReInput.actionsDown.ContainsKey(actionName) && controllers.maps.Allows(actionName);
        }

        public Vector2 GetAxis2D(string xAxisActionName, string yAxisActionName)
        {
            return new Vector2(Axis(xAxisActionName), Axis(yAxisActionName));
        }

        float Axis(string actionName)
        {
            return ReInput.actionsDown.TryGetValue(actionName, out var value) && controllers.maps.Allows(actionName) ? value : 0f;
        }

        internal void Fire()
        {
            foreach (var r in registrations.ToArray())
            {
                if (!GetButtonDown(r.ActionName) || !registrations.Contains(r)) continue;
                try
                {
                    r.Callback(new InputActionEventData(r.ActionName));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal void Reset()
        {
            registrations.Clear();
            controllers.maps.Enabled.Clear();
        }

        public sealed class ControllerHelper
        {
            public MapHelper maps { get; } = new MapHelper();
        }

        public sealed class MapHelper
        {
            // what the game enabled, by map category name; "*" for the categories not named (all enabled at
            // start, as the maps of Rewired's setup are)
            public readonly Dictionary<string, bool> Enabled = new Dictionary<string, bool>();

            public void SetAllMapsEnabled(bool state)
            {
                Enabled.Clear();
                Enabled["*"] = state;
            }

            // category 0 is Rewired's "Default"
            public void SetMapsEnabled(bool state, int categoryId)
            {
                Enabled[categoryId == 0 ? "Default" : categoryId.ToString()] = state;
            }

            public void SetMapsEnabled(bool state, string categoryName)
            {
                Enabled[categoryName] = state;
            }

            // an action counts while a map of its category (ReInput.ActionCategories) is enabled; one in no
            // category is in every map
            internal bool Allows(string actionName)
            {
                if (!ReInput.ActionCategories.TryGetValue(actionName, out var category)) return true;
                return Enabled.TryGetValue(category, out var state) || Enabled.TryGetValue("*", out state) ? state : true;
            }

            // keyboard: the key from ReInput.KeyboardBindings (KeyCode.None if unbound); no other device has bindings
            public ActionElementMap GetFirstElementMapWithAction(ControllerType controllerType, string actionName,
                bool skipDisabledMaps)
            {
                var key = KeyCode.None;
                if (controllerType == ControllerType.Keyboard && actionName != null)
                    ReInput.KeyboardBindings.TryGetValue(actionName, out key);
                return new ActionElementMap(key, key == KeyCode.None ? "" : key.ToString());
            }
        }

        public sealed class ActionElementMap
        {
            internal ActionElementMap(KeyCode keyCode, string elementIdentifierName)
            {
                this.keyCode = keyCode;
                this.elementIdentifierName = elementIdentifierName;
            }

            public KeyCode keyCode { get; }
            public string elementIdentifierName { get; }
        }
    }
}
