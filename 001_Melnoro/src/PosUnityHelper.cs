/*
 * Static one-line wrappers over Unity calls for scene queries, activation, cursor, audio,
 * animation, asset bundles, shadows, logging, text editing and scene loading.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class PosUnityHelper
{
	/// <summary>
	/// Both find methods return only active objects and scan the whole scene on each call.
	/// </summary>
	public static UnityEngine.Object[] FindSceneObjectsOfType(Type type)
	{
		return GameObject.FindObjectsOfType(type);
	}

	public static T FindSceneObject<T>() where T : UnityEngine.Object
	{
		return GameObject.FindObjectOfType<T>();
	}

	public static int GetChildCount(Transform transform)
	{
		return transform.childCount;
	}

	public static bool IsActive(GameObject gameObj)
	{
		return gameObj.activeInHierarchy;
	}

	public static void SetActive(GameObject gameObj, bool val)
	{
		gameObj.SetActive(val);
	}

	/// <summary>
	/// Makes the same single SetActive call as SetActive; children go active or inactive in
	/// hierarchy through their parent while their own flags stay unchanged.
	/// </summary>
	public static void SetActiveRecursively(GameObject gameObj, bool val)
	{
		gameObj.SetActive(val);
	}

	public static void ShowCursor(bool visible)
	{
		Cursor.visible = visible;
	}

	/// <summary>
	/// Pan level maps to spatialBlend, where 0 is fully 2D and 1 fully 3D.
	/// </summary>
	public static void SetPanLevel(AudioSource audioSource, float panLevel)
	{
		audioSource.spatialBlend = panLevel;
	}

	public static void SampleAnimation(GameObject gameObject, AnimationClip animationClip, float time)
	{
		animationClip.SampleAnimation(gameObject, time);
	}

	/// <summary>
	/// Returns null when the asset is missing or not of type T, because the result is cast with as.
	/// </summary>
	public static T LoadAsset<T>(AssetBundle assetBundle, string assetName) where T : class
	{
		return assetBundle.LoadAsset(assetName, typeof(T)) as T;
	}

	/// <summary>
	/// Marked legacy so the legacy Animation component can play it.
	/// </summary>
	public static AnimationClip CreateLocomotionClip()
	{
		return new AnimationClip() { legacy = true };
	}

	public static void SetShadowCastingMode(Renderer renderer, bool val)
	{
		renderer.shadowCastingMode = val ? ShadowCastingMode.On : ShadowCastingMode.Off;
	}

	public static void RegisterLogCallback(Application.LogCallback handler)
	{
		Application.logMessageReceived += handler;
	}

	public static void UnregisterLogCallback(Application.LogCallback handler)
	{
		Application.logMessageReceived -= handler;
	}

	/// <summary>
	/// The larger index is the end of any selection, e.g. cursor 3 and select 7 give 7, whichever
	/// way the selection was made.
	/// </summary>
	public static int GetTextPosition(TextEditor editor)
	{
		return Math.Max(editor.cursorIndex, editor.selectIndex);
	}

	public static void SetTextPosition(TextEditor editor, int pos, int selectPos)
	{
		editor.cursorIndex = pos;
		editor.selectIndex = selectPos;
	}

	public static string GetLoadedLevelName()
	{
		return SceneManager.GetActiveScene().name;
	}

	public static void LoadLevel(string levelName)
	{
		SceneManager.LoadScene(levelName);
	}
	/// <summary>
	/// Loads by build index and, like the name overload, replaces the open scenes.
	/// </summary>
	public static void LoadLevel(int level)
	{
		SceneManager.LoadScene(level);
	}
	public static AsyncOperation LoadLevelAsync(string levelName)
	{
		return SceneManager.LoadSceneAsync(levelName);
	}

	public static void SetTextEditorText(TextEditor textEditor, string text)
	{
		textEditor.text = text;
	}

	public static string GetTextEditorText(TextEditor textEditor)
	{
		return textEditor.text;
	}

	public static bool AllowAudioShrinkWrap()
	{
		return false;
	}

	public static void SetRaycastTarget(Image image, bool val)
	{
		image.raycastTarget = val;
	}

	public static GameObject Instantiate(GameObject gameObj)
	{
		return GameObject.Instantiate<GameObject>(gameObj);
	}
}
