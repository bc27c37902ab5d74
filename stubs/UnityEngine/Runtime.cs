// Stand-in for Unity's engine (UnityEngine): input, screen, time, application, log and touch keyboard.
// Not Unity's code; the player loop (Player.cs) sets what these report each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum RuntimePlatform {
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position { get; internal set; }
		public float deltaTime { get; internal set; }
		public int tapCount { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Home = 278, End = 279
	}

	public static class Input {
		internal static Vector3 s_MousePosition;
		internal static Touch[] s_Touches = new Touch[0];
		internal static bool s_Down, s_Up;

		// Bottom-left origin, in pixels.
		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		/// <summary>
		/// Only button 0 ever reports a press or release in this stub, unlike Unity, which also
		/// reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }
	}

	public static class Screen {
		public static int width { get; internal set; } = 768;
		public static int height { get; internal set; } = 1024;
	}

	public static class Time {
		public static float realtimeSinceStartup { get; internal set; }
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Application {
		internal static bool s_Quit;
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.IPhonePlayer;
		/// <summary>
		/// Always false in this stub, even when platform is set to an editor value, unlike Unity,
		/// where it is true inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Only sets a flag here, unlike Unity, which closes the running player.
		/// </summary>
		public static void Quit() { s_Quit = true; }
	}

	public static class Debug {
		// What was logged as an error, for the host and the tests to read.
		internal static readonly List<string> errors = new List<string>();

		public static void Log(object message) { Console.WriteLine(Text(message)); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
		public static void LogError(object message) {
			errors.Add(Text(message));
			Console.WriteLine("Error: " + Text(message));
		}
		internal static void LogException(Exception e, Object context) {
			while (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
			LogError(e.GetType().Name + ": " + e.Message + (context == null ? "" : " (in " + context.name + ")") + "\n" + e.StackTrace);
		}
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	// The on-screen keyboard: while one is open the player's keys and typed text edit it, and
	// Return marks it done.
	public class TouchScreenKeyboard {
		internal static TouchScreenKeyboard s_Open;
		string m_Text;

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public bool done { get; internal set; }
		public bool active { get; set; }

		/// <summary>
		/// The keyboard type, autocorrection, multiline and secure arguments are ignored in this
		/// stub, unlike Unity, which passes them to the device keyboard.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure) {
			s_Open = new TouchScreenKeyboard { text = text, active = true };
			return s_Open;
		}

		internal void Edit(KeyCode key, char character) {
			if (key == KeyCode.Return || character == '\n') {
				done = true;
				active = false;
			} else if (key == KeyCode.Backspace) {
				if (m_Text.Length > 0) m_Text = m_Text.Substring(0, m_Text.Length - 1);
			} else if (character != '\0') {
				m_Text += character;
			}
		}
	}
}
