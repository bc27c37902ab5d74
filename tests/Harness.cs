// Shared by the tests: a clean player before each scene, and iGUI screens built the way example/Scenes.cs
// builds them (an inactive root with its code class and child elements, activated once whole).
using System.Reflection;
using iGUI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Harness {
	// The engine and the library keep static state, so every test starts from a reset player.
	public static void Reset(RuntimePlatform platform = RuntimePlatform.WindowsPlayer) {
		Player.Reset();
		Player.SetPlatform(platform);
		// The library caches the assembly of the first code class it meets.
		typeof(iGUIElement).GetField("targetAssembly", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	// A root whose code class is T, not yet awake.
	public static iGUIRoot Root<T>() where T : MonoBehaviour {
		GameObject go = new GameObject("Root");
		go.active = false;
		iGUIRoot root = go.AddComponent<iGUIRoot>();
		root.codeTypeName = typeof(T).Name;
		return root;
	}

	// An element made as the editor makes one (onCreate, then its fields), under parent.
	public static E Add<E>(Component parent, string variableName, Rect positionAndSize) where E : iGUIElement {
		GameObject go = new GameObject(variableName);
		go.active = false;
		E element = go.AddComponent<E>();
		element.onCreate();
		element.variableName = variableName;
		element.positionAndSize = positionAndSize;
		go.transform.parent = parent.transform;
		go.active = true;
		return element;
	}

	// Wakes the root and runs its first frame.
	public static iGUIRoot Start(iGUIRoot root) {
		root.gameObject.active = true;
		Player.Frame();
		return root;
	}

	public static void Click(Rect rect) {
		Player.Click(rect.x + rect.width / 2, rect.y + rect.height / 2);
	}

	public static bool Drew(string kind, string text) {
		foreach (string line in Player.DrawList) {
			if (line.StartsWith(kind + " ") && line.EndsWith(") " + text)) return true;
		}
		return false;
	}
}
