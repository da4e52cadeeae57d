/*
 * Stands in for a cinematic Sequence prefab so it can be scripted before the prefab is in the
 * scene. CreateSequenceProxy finds or makes one proxy GameObject per sequence name under a shared
 * root. The proxy loads and instantiates the prefab from Resources the first time an ISequence
 * member needs it. Play defers the real start with Invoke and relays the sequence's end callback
 * to the caller's delegate. That delegate is also called when loading fails, and most other
 * members forward straight to the loaded Sequence.
 */
using System;
using UnityEngine;
using Melnoro.Sequence;

[ExecuteInEditMode]
public class SequenceProxy : MonoBehaviour, ISequence {

	// Private member data
	private string sequenceName;
    private Sequence actualSequence;
    private SequenceEnded endDelegate;
	#region Event Functions
    /// <summary>
    /// Creates the script that the event manager will move through while doing the events.
    /// </summary>
    /// <param name="name">The name of the sequence to load, using hierarchy slashes to denote folders in the Resources folder.</param>
    public static GameObject CreateSequenceProxy(string name) {
        // Make sure the root parent is there
        GameObject proxyRoot = GameObject.Find("Sequence Proxy Group");
        if (proxyRoot == null) {
            proxyRoot = new GameObject("Sequence Proxy Group");
        }

        GameObject proxy = null;
        // Only direct children of the root are searched, and an existing proxy is returned as is,
        // without calling SetName again.
        foreach (Transform child in proxyRoot.transform) {
            if (child.name == name + " Proxy") {
                proxy = child.gameObject;
                break;
            }
        }
        if (proxy == null) {
            proxy = new GameObject(name + " Proxy");
            proxy.transform.parent = proxyRoot.transform;
            SequenceProxy sequenceProxy = proxy.AddComponent<SequenceProxy>();
            sequenceProxy.SetName(name);
			return proxy;
        } else {
            return proxy;
        }
    }

    public void SetName(string sequenceName) {
        this.sequenceName = sequenceName;
    }

    private void InitSequence() {
        // After a successful load this is skipped; a failed load leaves actualSequence null, so
        // the next call tries again.
        if (actualSequence == null) {
            // Load the sequence
            string pathedName = "CinematicSequences/" + sequenceName;
            GameObject seqGo = Resources.Load(pathedName, typeof(GameObject)) as GameObject;
            if (seqGo == null) {
                return;
            }
            GameObject sequenceObject = (GameObject)GameObject.Instantiate(seqGo);
            sequenceObject.name = seqGo.name; // Named to ensure it isn't renamed by a clone
            Sequence newSequence = sequenceObject.GetComponent<Sequence>();
            if (newSequence != null) {
                this.actualSequence = newSequence;
            }
        }
    }
	#endregion

    #region ISequence implementation

    public bool IsPlaying {
        get {
            // Reports false until the prefab has been loaded, and reading it never triggers a
            // load.
            if (actualSequence != null) {
                return actualSequence.IsPlaying;
            } else {
                return false;
            }
        }
    }

    public void Play(SequenceEnded endDelegate) {
        InitSequence();
        this.endDelegate = endDelegate;
        // The start is deferred through MonoBehaviour.Invoke, so Play returns before CallPlay
        // runs, and the delegate is already stored by then.
        Invoke("CallPlay", 0);
    }

    public void Cancel() {
        if (actualSequence != null) {
            actualSequence.Cancel();
        }
    }

    public void Stop() {
        if (actualSequence != null) {
            actualSequence.Stop();
        }
    }

    /// <summary>
    /// Passed to the real sequence as its end callback, so the caller's delegate receives the
    /// sequence's own sender and arguments.
    /// </summary>
    private void SequenceEnded(System.Object sender, EventArgs args) {
        if (endDelegate != null) {
            endDelegate(sender, args);
        }
    }

    private void CallPlay() {
        if (actualSequence != null) {
            actualSequence.Play(SequenceEnded);
        } else {
            Debug.LogError("SequenceProxy couldn't play " + sequenceName + " because it couldn't be loaded. Skipping.");
            // Reporting an end with a null sender and null arguments lets whatever waits on this
            // sequence carry on.
            if (endDelegate != null) {
                endDelegate(null, null);
            }
        }
    }

    public void AddTrack(string name) {
        // Unlike Play, these ISequence members need the load to succeed, because actualSequence is
        // used without a null check.
        InitSequence();
        // Add the event track
        actualSequence.AddTrack(name);
    }

    public IEvent AddSwitchToCameraEvent(int trackIndex, Camera camera, string eventName, TimeSpan time, TimeSpan duration) {
        InitSequence();
        // Add the event
        return actualSequence.AddSwitchToCameraEvent(trackIndex, camera, eventName, time, duration);
    }

    public IEvent AddDialogEvent(int trackIndex, Guid lineUuid, string lineID, string text, string eventName, TimeSpan time, TimeSpan duration, string speaker) {
        InitSequence();
        // Add the event
        return actualSequence.AddDialogEvent(trackIndex, lineUuid, lineID, text, eventName, time, duration, speaker);
    }

    public Guid SequenceIdentifier {
        get {
            InitSequence();
            return actualSequence.SequenceIdentifier;
        }
        set {
            InitSequence();
            actualSequence.SequenceIdentifier = value;
        }
    }

    #endregion
}
