// Stand-in for Unity's UnityEngine.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour { }

    public class GameObject
    {
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            var component = new T();
            // Runs only OnEnable, whereas Unity also calls Awake before it and Start later.
            typeof(T).GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random random = new();
        public static float value => (float)random.NextDouble();
    }
}
