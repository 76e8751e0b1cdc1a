// Stands in for the Unity engine, which does not run here: its objects, log, random numbers and
// save folder, with only the members that the game calls.
using System;
using System.IO;

namespace UnityEngine
{
    public class GameObject
    {
        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }
    }

    public class MonoBehaviour
    {
        public string tag { get; set; } = "Untagged";
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Random
    {
        // both ends included
        public static float Range(float min, float max)
        {
            return min + (max - min) * System.Random.Shared.Next((1 << 24) + 1) / (1 << 24);
        }

        // the upper end left out; Range(n, n) gives n
        public static int Range(int min, int max)
        {
            return System.Random.Shared.Next(min, max);
        }
    }

    public static class Application
    {
        static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WriteToFile");

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(path); return path; }
            set { path = value; }
        }
    }
}
