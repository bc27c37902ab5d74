// Stand-in for the native iOS photo-library plug-in (a device these machines lack). Not the plug-in's
// code: it answers the way the native side does, through the engine's messages to the active objects.
// The photo "picked" is the file named by the environment variable PHOTO_LIBRARY_FILE; unset, the
// picker is cancelled and nothing is sent.
using System;
using System.Collections;
using UnityEngine;

public class Plugin : MonoBehaviour {
	public static void openPhotoLibrary() {
		string path = Environment.GetEnvironmentVariable("PHOTO_LIBRARY_FILE");
		if (string.IsNullOrEmpty(path)) {
			Debug.Log("Photo library: cancelled");
			return;
		}
		Debug.Log("Photo library: picked " + path);
		sendToActiveObjects("textureFileName", path);
	}

	// The native side saves the screen, then calls back on a later frame.
	public static void saveToPhotoAlbum() {
		Debug.Log("Photo album: screen saved");
		GameObject callback = new GameObject("PluginCallback");
		callback.AddComponent<Plugin>().StartCoroutine(callBackLater(callback, "screenshotSaved", ""));
	}

	static IEnumerator callBackLater(GameObject callback, string message, string arg) {
		yield return null;
		DestroyImmediate(callback);
		sendToActiveObjects(message, arg);
	}

	static void sendToActiveObjects(string message, string arg) {
		foreach (GameObject go in FindObjectsOfType(typeof(GameObject))) {
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
