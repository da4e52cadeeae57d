using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Static helpers for saving scene objects as JSON and rebuilding them from it, plus small
/// directory and file-list utilities.
/// </summary>
public static class ReadWriteDataHelpers
{
	public static void CreateDirectory(string inPath)
	{
		if (!Directory.Exists(inPath))
		{
			Directory.CreateDirectory(inPath);
			Debug.Log("Creating Directory " + inPath);
		}
	}
	
	/// <summary>
	/// Returns null when the directory does not exist, so callers must check before iterating.
	/// </summary>
	public static string[] GetFiles (string inPath)
	{
		string[] files = null;
		
		if (Directory.Exists(inPath))
		{
			files = Directory.GetFiles(inPath);
		}
		else
		{
			Debug.Log("Cannot get file list, the directory " + inPath + " does not exist");
		}
		
		return files;
	}

    /// <summary>
    /// Never returns null; a missing directory yields an empty list.
    /// </summary>
    public static List<string> GetFileList(string inPath)
	{
		string[] rawFiles = GetFiles(inPath);
		
		List<string> cleanedFiles = new List<string>();
		
		if (rawFiles != null)
		{
			foreach (string file in rawFiles)
			{
				cleanedFiles.Add (file);
			}
		}
		
		return cleanedFiles;
	}
	
	//Takes in a gameobject and a component type and returns the component
	public static Component CreateComponent(GameObject inObj, string inComponentType)
	{
		Component comp = null;
		
		// Transform cannot be added with AddComponent since every GameObject already has one, so
		// the existing one is returned instead.
		switch(inComponentType)
		{
		case "UnityEngine.Transform":
			comp = inObj.transform;
			break;
		default:
			// inComponentType must be a type name Type.GetType can resolve; a full name like
			// "UnityEngine.Transform" is matched by the case above.
			comp = inObj.AddComponent(Type.GetType(inComponentType));
			
			break;
		}
		
		return comp;
	}
	
	//This function serializes a transform component. We cannot simply serialize a transform because it is partially a property
	public static string SerializeComponent(Component inComponent)
	{
		string json = null;
		
		// Transform is copied into a SerializableTransform first; every other component goes
		// straight through JsonUtility.
		switch(inComponent.GetType().FullName)
		{
		case "UnityEngine.Transform":
			//Put the transform's data inside of a serializable transform
			Transform t = (Transform)inComponent;
			json = JsonUtility.ToJson (new SerializableTransform(){ parent = t.parent, position = t.position, rotation = t.rotation, localScale = t.localScale});

			break;
		default: 
			json = JsonUtility.ToJson(inComponent);
			break;
		}
		
		return json;
	}
	
	//This function serializes a gameobject, we can't just serialize a gameobject because we it contains c# specific data such as properties we want to ignore
	public static string SerializeGameObject(GameObject inObj)
	{
		//Put the game object's data inside of a serializable gameobject
		string json = JsonUtility.ToJson(new SerializableGameObject(){ name = inObj.name, activeInHierarchy = inObj.activeInHierarchy,
			activeSelf = inObj.activeSelf, layer = inObj.layer, tag = inObj.tag});
		
		return json;
	}
	
	/// <summary>
	/// inType must be the same type name that was saved with the component's json, since it picks
	/// both the branch and the component to overwrite.
	/// </summary>
	public static void DeserializeComponent(string inType, string json, GameObject inObj)
	{
		switch(inType)
		{
		case "UnityEngine.Transform":
			SerializableTransform tmpTrans = JsonUtility.FromJson<SerializableTransform>(json);
			inObj.transform.parent = tmpTrans.parent;
			inObj.transform.position = tmpTrans.position;
			inObj.transform.rotation = tmpTrans.rotation;
			inObj.transform.localScale = tmpTrans.localScale;
			
			break;
		
		default:
			// Reuses an existing component of this type so a load does not leave duplicates;
			// otherwise one is added before the json is written into it.
			if (inObj.GetComponent(Type.GetType(inType)))
			{
				JsonUtility.FromJsonOverwrite(json, inObj.GetComponent(Type.GetType(inType)));
			}
			else
			{
				JsonUtility.FromJsonOverwrite(json, inObj.AddComponent(Type.GetType(inType)));
			}
			
			break;
		}
	}
	
	// this deserializes the game object's properties from json
	public static void DeserializeGameObject(string json, GameObject inObj)
	{
		SerializableGameObject tmpObj = JsonUtility.FromJson<SerializableGameObject>(json);
		
		inObj.name = tmpObj.name;
		
		// Only activeSelf is restored; activeInHierarchy depends on the parents and cannot be set
		// directly.
		inObj.SetActive(tmpObj.activeSelf);
		
		inObj.layer = tmpObj.layer;
		
		inObj.tag = tmpObj.tag;
	}
}
