/*
 * Holds a GameObject's name, active flags, layer and tag as plain serializable fields.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SerializableGameObject {
	
	public string name;	
	public bool activeInHierarchy;
	public bool activeSelf;
	public int layer; //layer GameObject is in
	public string tag;
}
