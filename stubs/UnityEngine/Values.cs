// Stand-in for the Unity engine (not Unity's code): values, small helpers and the device stand-ins without state.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }

		public override string ToString() { return string.Format("({0}, {1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

		public override string ToString() { return string.Format("({0}, {1}, {2})", x, y, z); }
	}

	public struct Vector4
	{
		public float x, y, z, w;
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color red { get { return new Color(1, 0, 0); } }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random();

		/// <summary> A whole number from min up to max, max excluded. </summary>
		public static int Range(int min, int max) { return generator.Next(min, max); }
	}

	public static class Time
	{
		public static float deltaTime { get { return Host.DeltaTime; } }
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1024 by 768, where Unity reports the real window size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public static class Debug
	{
		public static void LogError(object message) { Console.Error.WriteLine(message); }

		public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
	}

	public enum KeyCode { None, E }

	public enum CursorMode { Auto }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Camera : Behaviour
	{
	}

	public class Canvas : Behaviour
	{
	}

	public class UnityException : Exception
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is ignored here, while Unity's AddComponent also adds the required component.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	public static class RectTransformUtility
	{
		/// <summary> The point less the rect's screen position (the sum of the localPositions up the hierarchy). </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector2 position = Host.ScreenPosition(rect);
			localPoint = new Vector2(screenPoint.x - position.x, screenPoint.y - position.y);
			// The camera is ignored and true is always returned, where Unity projects through the
			// camera and can return false.
			return true;
		}
	}

	public static class Input
	{
		/// <summary>
		/// Only button 0 counts here, while Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && Host.mouseDown; }

		public static bool GetKeyUp(KeyCode key) { return key != KeyCode.None && Host.keyUp == key; }
	}
}
