/*
 * Parents one object under a named child transform and can later undo it. Each object can come
 * from a direct reference, from a stored name, or from a name held in PosScript.GlobalContext
 * under the key chosen by its argsEnum value. Play resolves the object to mount, the parent and
 * the mount point name, then searches the parent's hierarchy for that child. It reparents the
 * object, optionally snapping and offsetting it. ClearEvent unparents the object and puts it back
 * at the position saved by the last Play, so it depends on Play having run first.
 */
using UnityEngine;

public class MountEvent : GameEvent
{
		public bool muteEvent = false;
		public Transform parentObj;
		public string parentObjName;
		public argsEnum parentObjArgument = argsEnum.None;
		public GameObject mountObj;
		public string mountObjName;
		public argsEnum mountObjArgument = argsEnum.None;
		public Transform mountPoint;
		public string mountPointName;
		public argsEnum mountPointArgument = argsEnum.None;
		public bool maintainOffset;
		public bool offset = false;
		public Vector3 offSetPosition = Vector3.zero;
		public Vector3 offSetRotation = Vector3.zero;
		public Vector3 startPosition;
		[System.NonSerialized]
		private GameObject originalAsset1;
		[System.NonSerialized]
		private GameObject originalAsset2;

		/// <summary>
		/// Each value's name doubles as the GlobalContext key, so EventArg3 reads the string stored
		/// under "EventArg3"; None means no argument is used.
		/// </summary>
		public enum argsEnum
		{
				None,
				EventArg1,
				EventArg2,
				EventArg3,
				EventArg4,
				EventArg5,
				EventArg6,
				EventArg7,
				EventArg8,
				EventArg9,
				EventArg10,
				EventArg11,
				EventArg12,
				EventArg13,
				EventArg14,
				EventArg15
		}
		;

		//Called when a version or new asset is loaded
		//Updates any name string
		public override void Reload ()
		{
				if (mountObj && mountObj.name != null && mountObj.name != mountObjName) {
						mountObjName = mountObj.name;
				}
				if (parentObj && parentObj.name != parentObjName) {
						parentObjName = parentObj.name;
				}
				if (mountPoint && mountPoint.name != mountPointName) {
						mountPointName = mountPoint.name;
						// The parent becomes the mount point's root, so Play searches the whole
						// hierarchy for the mount point name.
						parentObj = mountPoint.transform.root;
				}
		}

		public override void Play ()
		{
				if (!muteEvent) {
						if (!mountObj && GameObject.Find (mountObjName) != null) {
								mountObj = GameObject.Find (mountObjName);
						}
						// An argument overrides the object already found by reference or name.
						if (!mountObjArgument.ToString ().Equals ("None")) {
								mountObj = GameObject.Find (PosScript.GlobalContext.Get<string> (mountObjArgument.ToString ()));				
						}
						if (!parentObj && GameObject.Find (parentObjName) != null) {
								parentObj = GameObject.Find (parentObjName).transform;
						}
						if (!parentObjArgument.ToString ().Equals ("None")) {
								parentObj = GameObject.Find (PosScript.GlobalContext.Get<string> (parentObjArgument.ToString ())).transform;
						}
						if (!mountPointArgument.ToString().Equals("None")){
								mountPointName = PosScript.GlobalContext.Get<string> (mountPointArgument.ToString());
						}
						//Find the child with the specified name
						if (parentObj) {
								Transform[] children = parentObj.GetComponentsInChildren<Transform> ();
								foreach (Transform child in children) {
										// If several descendants share the name, the last one
										// found wins.
										if (child.name == mountPointName) {
												mountPoint = child;
										}
								}
						}
						//Mount the specified object to the specified mount point
						if (mountObj != null && mountPoint) {
								// Saved before reparenting so that ClearEvent can restore this
								// world position.
								startPosition = mountObj.transform.position;
								// Assigning parent keeps the world position, so with
								// maintainOffset set the object stays where it was.
								mountObj.transform.parent = mountPoint.transform;
								if (!maintainOffset) {
										mountObj.transform.position = mountPoint.transform.position;
										mountObj.transform.rotation = mountPoint.transform.rotation;
								}
						}
						//Perform the optional offset
						if (offset) {
								if (mountObj) {
										// The offset is added in world space after any snap to the
										// mount point.
										mountObj.transform.position += offSetPosition;
								} else {
										Debug.Log ("There's no object assigned to be mounted in event " + gameObject.name + " in sequence " + transform.parent.gameObject.name);
								}
						}
				}
				base.Play ();
		}

		public void ClearEvent (){
				MonoBehaviour.print("ClearEvent Called");
				this.isPlaying = false;
				mountObj.transform.parent = null;
				mountObj.transform.position = startPosition;
		}

		public override void Stop ()
		{		
				base.Stop ();
		}

}
