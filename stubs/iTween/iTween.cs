// Small replacement for the third-party iTween tween script, written from its callers (iGUIElement,
// the iGUI tween actions, iGUIScrollView, iGUIDropDownList), not from the maker's code.
// It holds only what the project calls: ValueTo, Vector2Update, EaseType and LoopType.
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One running tween: a component on the tweened GameObject, so several tweens on one object run
/// side by side and a tween goes with its object.
/// </summary>
public class iTween : MonoBehaviour {

	public enum EaseType { linear, easeOutQuad }

	// Only none is used: a tween runs once.
	public enum LoopType { none }

	private Dictionary<string, object> args;
	private object from, to;
	private float duration, startTime;
	private bool realTime, finished;
	private EaseType ease = EaseType.linear;

	/// <summary>
	/// Tweens from "from" to "to" (float, Vector2, Color or Rect) over "time" seconds, sending
	/// "onupdate" with the value to target every frame, then "oncomplete" once. Keys are
	/// case-insensitive. A time of 0 delivers "to" and completes within this call.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable hash) {
		Dictionary<string, object> args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in hash) {
			args[e.Key.ToString()] = e.Value;
		}
		object to = Number(Get(args, "to"));
		object from = args.ContainsKey("from") ? Number(args["from"]) : to;
		float time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		if (time <= 0f) {
			Complete(target, args, to);
			return;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.from = from;
		tween.to = to;
		tween.duration = time;
		tween.realTime = args.ContainsKey("ignoretimescale") && Convert.ToBoolean(args["ignoretimescale"]);
		if (Get(args, "easetype") is EaseType) {
			tween.ease = (EaseType)args["easetype"];
		}
		tween.startTime = tween.Now();
	}

	/// <summary>
	/// Moves currentValue toward targetValue by speed * Time.deltaTime of the remaining way,
	/// never past it.
	/// </summary>
	public static Vector2 Vector2Update(Vector2 currentValue, Vector2 targetValue, float speed) {
		float f = Math.Min(1f, Math.Max(0f, speed * Time.deltaTime));
		return currentValue + (targetValue - currentValue) * f;
	}

	void Update() {
		if (finished) {
			return;
		}
		float t = (Now() - startTime) / duration;
		if (t >= 1f) {
			// Marked first, so removing the component below (or a callback destroying the object)
			// does not count as an interruption.
			finished = true;
			Complete(gameObject, args, to);
			if (this != null) {
				DestroyImmediate(this);
			}
			return;
		}
		Send(gameObject, args, Interpolate(from, to, Ease(ease, Math.Max(0f, t))));
	}

	// The tween went before it finished (its object or the component was destroyed).
	void OnDestroy() {
		if (finished || args == null) {
			return;
		}
		finished = true;
		Call(gameObject, args, "ondestroy");
	}

	private float Now() {
		return realTime ? Time.realtimeSinceStartup : Time.time;
	}

	private static object Get(Dictionary<string, object> args, string key) {
		object value;
		return args.TryGetValue(key, out value) ? value : null;
	}

	// Whole or double numbers become float, so the update method taking a float is found.
	private static object Number(object value) {
		if (value is int || value is long || value is double || value is decimal) {
			return Convert.ToSingle(value);
		}
		return value;
	}

	// The last update delivers "to" exactly, then "oncomplete" is sent once.
	private static void Complete(GameObject self, Dictionary<string, object> args, object to) {
		Send(self, args, to);
		Call(self, args, "oncomplete");
	}

	private static void Send(GameObject self, Dictionary<string, object> args, object value) {
		string method = Get(args, "onupdate") as string;
		if (method != null && self != null) {
			self.SendMessage(method, value);
		}
	}

	// Sends key's method with key + "params" to key + "target" (default: the tween's own object).
	private static void Call(GameObject self, Dictionary<string, object> args, string key) {
		string method = Get(args, key) as string;
		if (method == null) {
			return;
		}
		GameObject target = Get(args, key + "target") as GameObject ?? self;
		if (target != null) {
			target.SendMessage(method, Get(args, key + "params"));
		}
	}

	private static float Ease(EaseType type, float t) {
		return type == EaseType.easeOutQuad ? t * (2f - t) : t;
	}

	private static float Lerp(float a, float b, float t) {
		return a + (b - a) * t;
	}

	private static object Interpolate(object a, object b, float t) {
		if (a is float && b is float) {
			return Lerp((float)a, (float)b, t);
		}
		if (a is Vector2 && b is Vector2) {
			Vector2 va = (Vector2)a;
			return va + ((Vector2)b - va) * t;
		}
		if (a is Color && b is Color) {
			return Color.Lerp((Color)a, (Color)b, t);
		}
		if (a is Rect && b is Rect) {
			Rect ra = (Rect)a, rb = (Rect)b;
			return new Rect(Lerp(ra.x, rb.x, t), Lerp(ra.y, rb.y, t), Lerp(ra.width, rb.width, t), Lerp(ra.height, rb.height, t));
		}
		return b;
	}
}
