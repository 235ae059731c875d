// Stand-in for Unity's value types and static services (vectors, colours, Mathf, Random, Time, Input,
// Application, SystemInfo, Debug, Handheld, GUI, Screen): there is no device or renderer here, so those
// log and return.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public override string ToString() => $"({x}, {y})";
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0f)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public override string ToString() => $"({x}, {y}, {z})";
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color(1f, 1f, 1f);
		public static Color black => new Color(0f, 0f, 0f);
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);

		/// <summary>
		/// A critically damped spring that reaches the target in about smoothTime seconds.
		/// </summary>
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			float omega = 2f / Math.Max(0.0001f, smoothTime);
			float x = omega * Time.deltaTime;
			float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float temp = (currentVelocity + omega * change) * Time.deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * decay;
			// There is no maxSpeed and no guard against passing the target in this stub, unlike
			// Unity, which clamps an overshooting result to the target.
			return target + (change + temp) * decay;
		}
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		/// <summary>
		/// Never returns max in this stub, unlike Unity, whose float Range includes max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode
	{
		None,
		Return,
		Escape
	}

	public static class Input
	{
		public static Vector3 acceleration { get; internal set; }

		public static bool GetKeyDown(KeyCode key) => Host.keysDown.Contains(key);
		public static bool GetButtonDown(string buttonName) => Host.buttonsDown.Contains(buttonName);
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		public static string persistentDataPath { get; internal set; }
		public static NetworkReachability internetReachability { get; internal set; }

		/// <summary>
		/// Only logs and raises a flag in this stub; nothing stops, unlike Unity, where the player
		/// quits.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Host.QuitRequested = true;
		}

		/// <summary>
		/// Only logs the URL, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier =>
			Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + Environment.UserName))).ToLowerInvariant();
	}

	public static class Debug
	{
		public static void Log(object message) => Host.Write(message?.ToString());
		public static void LogWarning(object message) => Host.Write("Warning: " + message);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public enum FullScreenMovieControlMode
	{
		CancelOnInput
	}

	public enum FullScreenMovieScalingMode
	{
		AspectFill
	}

	public static class Handheld
	{
		public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) =>
			Debug.Log("Handheld.PlayFullScreenMovie: " + path);
	}

	public static class GUI
	{
		public static Color color { get; set; }

		public static void DrawTexture(Rect position, Texture image) => Debug.Log("GUI.DrawTexture");
	}

	public static class Screen
	{
		/// <summary>
		/// Always 0 in this stub, unlike Unity, which gives the screen size in pixels.
		/// </summary>
		public static int width => 0;
		public static int height => 0;
	}

	public sealed class SerializeField : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}
}
