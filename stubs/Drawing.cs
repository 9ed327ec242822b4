// A plain stand-in for the Unity engine's drawing and logging, which can't run here: nothing is
// rendered; what the scripts set is kept so that it can be read back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Canvas : Component
    {
    }

    public class Camera : Component
    {
        /// <summary>
        /// The active camera whose object is tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(camera => camera.tag == "MainCamera"); }
        }

        /// <summary>
        /// The position relative to the camera's.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position - transform.position;
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public static class Gizmos
    {
        public static Color color;

        /// <summary>
        /// Each drawing with its colour: a line from one point to another, or a wire sphere (from and
        /// to at its centre) of a radius.
        /// </summary>
        public static readonly List<(Color color, Vector3 from, Vector3 to, float radius)> drawings =
            new List<(Color color, Vector3 from, Vector3 to, float radius)>();

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            drawings.Add((color, from, to, 0));
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
            drawings.Add((color, center, center, radius));
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
