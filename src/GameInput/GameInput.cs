/*
 * Holds named float input values and routes axis and button queries either to Unity's Input or to
 * those stored values. GameInput is an upsert map in which missing names read as 0.
 * GameInputManager wraps one shared instance, and switching input type clears every stored value.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameInput
{
    public class GameInput
    {
        Dictionary<string, float> inputDic;        

        public GameInput()
        {
            inputDic = new Dictionary<string, float>();
            inputDic.Clear();
        }

        bool HasName(string name)
        {
            if (inputDic.ContainsKey(name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// AddValue and SetValue both insert or overwrite. Each checks for the name before
        /// delegating, so they never call each other in a loop.
        /// </summary>
        public void AddValue(string name, float value)
        {
            if (!HasName(name))
            {
                inputDic.Add(name, value);
            }
            else
            {
                SetValue(name, value);
            }
        }

        public void SetValue(string name, float value)
        {
            if (HasName(name))
            {
                inputDic[name] = value;
            }
            else
            {
                AddValue(name, value);
            }
        }

        public float GetValue(string name)
        {
            if (HasName(name))
            {
                return inputDic[name];
            }
            else
            {
                return 0;
            }
        }

        public void RemoveValue(string name)
        {
            inputDic.Remove(name);
        }

        public void Reset()
        {
            inputDic.Clear();
        }
    }
        
    public static class GameInputManager
    {
        public enum GameInputType
        {
            Touch,
            KeyMouse,
        }

        public static GameInput gameInput;
        /// <summary>
        /// Left unset, this defaults to Touch, the enum's first member.
        /// </summary>
        public static GameInputType gameInputType;

        static GameInputManager()
        {
            gameInput = new GameInput();
        }

        public static void SwitchInputType(GameInputType type)
        {
            gameInputType = type;
            gameInput.Reset();
        }

        /// <summary>
        /// In KeyMouse mode, Unity's Input axes are read. Otherwise the stored value is returned,
        /// with 0 for a name never set.
        /// </summary>
        public static float GetAxis(string name)
        {
            if (gameInputType == GameInputType.KeyMouse)
            {
                return Input.GetAxis(name);
            }
            else
            {
                return gameInput.GetValue(name);
            }
        }

        /// <summary>
        /// Always reads the stored value, whatever the input type.
        /// </summary>
        public static float GetAxisRaw(string name)
        {
            return gameInput.GetValue(name);
        }

        public static bool GetButton(string name)
        {
            // A stored value counts as pressed only above 0.9. For example, 1 is pressed, while
            // 0.9 and below are not.
            if (gameInput.GetValue(name) > 0.9f)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
