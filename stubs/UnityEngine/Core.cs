// Stand-in for the Unity engine's services, not the engine itself: Time, Debug, Input, Physics, Gizmos,
// JsonUtility, WaitForSeconds and the attributes the scripts carry, with only the members that they call.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.FrameTime;
        public static float fixedDeltaTime => Engine.FrameTime;
        public static float timeScale = 1f;
    }

    /// <summary>Writes to the console.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum KeyCode
    {
        K = 107
    }

    /// <summary>The gamepad and keyboard, fed by the host's part through SetAxis and Press.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> pressed = new HashSet<string>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0f;
        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key.ToString());

        /// <summary>Stand-in only: holds the axis at value until it is set again.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        /// <summary>Stand-in only: presses the button or key of that name for the next frame.</summary>
        public static void Press(string name) => pressed.Add(name);

        internal static void EndFrame() => pressed.Clear();

        internal static void Reset()
        {
            axes.Clear();
            pressed.Clear();
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }

    /// <summary>Editor drawing: nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name) { }
    }

    public static class JsonUtility
    {
        /// <summary>The public fields; a field holding an engine object is written as its instance id.</summary>
        public static string ToJson(object obj)
        {
            var fields = new Dictionary<string, object>();
            foreach (var field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var value = field.GetValue(obj);
                fields[field.Name] = typeof(Object).IsAssignableFrom(field.FieldType)
                    ? new { instanceID = value is Object o ? o.id : 0 }
                    : value;
            }
            return JsonSerializer.Serialize(fields);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class ExecuteInEditMode : Attribute { }

    public abstract class PropertyAttribute : Attribute { }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName, int order) { }
    }

    public class HelpURL : Attribute
    {
        public HelpURL(string url) { }
    }
}
