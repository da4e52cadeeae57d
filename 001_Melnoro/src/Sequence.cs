/*
 * Keeps a timeline of game events and plays it back from a clock that Update advances each frame.
 * Each event is a GameObject with a GameEvent component, placed on a numbered track at a start
 * time. The building methods instantiate event prefabs from Resources, parent them under the
 * sequence, keep the events list sorted by start time and grow the duration to fit. Play, Pause,
 * Stop and Scrub move a cursor, nextEvent, through that list: events start as their time is
 * reached and are held in activeEvents, sorted by end time, until they end. When a playing event
 * turns out longer than stored, FixTime pushes later events back, and Play and Stop raise and
 * lower shared busy and GUI-off counters on PosGuiLayers.
 */
using System;
using Melnoro.Sequence;
using Game.Dialog;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ExecuteInEditMode lets Start and Update run in the editor too, so the Update clock advances and
/// events play outside play mode whenever isPlaying is set.
/// </summary>
[ExecuteInEditMode]
/// <summary>
/// This is a base class for all sequences.
/// It also does the Melnoro's playback of sequences. Once a sequence is created, there is no need to change this file.
///
/// The configuration of a sequence (tracks and events) should NOT be done in this file.
/// </summary>
public class Sequence : MonoBehaviour, ISequence
{
	/// <summary>
	/// When true, Play leaves the PosGuiLayers busy sequence counter alone; it does not affect the
	/// IsBusy flag that Play sets for non-background sequences.
	/// </summary>
	public bool keepBusy = false;
	/// <summary>
	/// Together with PosGuiLayers.RecordingMocap this decides IsBackgroundSequence, which skips
	/// IsBusy and both counters in Play.
	/// </summary>
	public bool isBackgroundSequence = false; // A background scene is one that must continue to play on demo mode and when
	// the GUI is shutting down, and when the screen saver is up.
	
	private bool busyCounterIncreased = false;
	/// <summary>
	/// These two flags record whether this sequence's Play raised each PosGuiLayers counter, so
	/// Stop lowers each one exactly once and repeated Play calls do not raise it again.
	/// </summary>
	private bool guiOffCounterIncreased = false;

    // This variable alerts us to when we are in "Skip To End"-mode
    private bool skippingOccurred = false;
    /// <summary>
    /// The active-event copy passed to NotifySkippingOccurred; Update uses its start and end times
    /// to decide when skip mode ends.
    /// </summary>
    private TimedEvent skippingEvent = null;
	
    /// <summary>
    /// Set by Stop; Scrub and Update check it right after each event's Play to learn that the event
    /// stopped the sequence.
    /// </summary>
    public bool isStopped = false;
    /// <summary>
    /// If this is set to true, it will set the GUI to be off when it plays. The GUI is turned back on at the end.
    /// </summary>

    public bool isGUIOff = true;
    public string author = "Not Set";
    public string modifiedTime = "Unknown";
    public string passName = "Unknown";
    public bool stoppedEarly;
	public bool hideDebugOutput = false;
    [SerializeField]
    protected byte[] sequenceIdentifierData;
    /// <summary>
    /// Stored as serialized bytes and converted through PosUUID on every get and set.
    /// </summary>
    public Guid SequenceIdentifier { get { return Melnoro.Utilities.PosUUID.UuidFromBytes(sequenceIdentifierData); } set { sequenceIdentifierData = Melnoro.Utilities.PosUUID.UuidToBytes(value); } }

    public bool IsPlaying {
        get { return isPlaying; }
    }
    public bool IsPaused {
        get { return isPaused; }
    }
	
    /// <summary>
    /// Position on the timeline; while playing, Update recomputes it each frame as SystemTime minus
    /// startTime.
    /// </summary>
    public TimeSpan CurrentTime { get { return time; } }

    public DateTime SystemTime { get { return systemTime; } }
    
    public TimeSpan Duration { get { return duration; } set { duration = value; } }
    
    /// <summary>
    /// Sets the clock only: nextEvent, activeEvents and startTime are not touched, so a playing
    /// Update recomputes time from startTime on its next frame.
    /// </summary>
    public void SetTime(TimeSpan t) { time = t; }
   
    /// <summary>
    /// Ends at the start of the event that sorts last plus its GameEvent duration, so a longer
    /// event that starts earlier does not count; with no events the index is -1 and the list
    /// throws.
    /// </summary>
    public TimeSpan LastEventTime {
        get {
            TimedEvent ae = events[events.Count - 1];
            return ae.time + ae.id.GetComponent<GameEvent>().duration;
        }
    }
    
    /// <summary>
    /// Returns the start of the first entry whose GameEvent is e, or the current clock when e is
    /// not in this sequence.
    /// </summary>
    public TimeSpan CurrentEventTime(GameEvent e) {
        foreach (TimedEvent ae in events)
            if (ae.id.GetComponent<GameEvent>() == e)
                return ae.time;

        return time;
    }
    
    private bool isPlaying = false;
    private bool isPaused = false;
    
    /// <summary>
    /// 36,000,000,000 ticks, which is one hour at 10,000,000 ticks per second; this matches
    /// systemTimeInSeconds below, so both clocks start together.
    /// </summary>
    private DateTime systemTime = new DateTime(10 * 60 * 60 * 1000 * 1000L);
    /// <summary>
    /// The SystemTime value that corresponds to timeline zero; Play and Scrub move it so that
    /// SystemTime minus startTime gives the wanted position.
    /// </summary>
    private DateTime startTime;
    private TimeSpan time;
    /// <summary>
    /// Only grows, through inserts, edits, merges and FixTime; Update stops playback once all
    /// events have started and time reaches it.
    /// </summary>
    private TimeSpan duration;
    
    private Component other;

    /// <summary>
    /// Kept sorted by start time (TimedEvent.CompareTo) after inserts and edits; the cursor and
    /// both scrub directions depend on that order.
    /// </summary>
    public List<TimedEvent> events = new List<TimedEvent>();
	
    /// <summary>
    /// Copies of started events made by ActivateEvent, sorted by end time so DeactivateEvents only
    /// ever looks at the front.
    /// </summary>
    private List<TimedEvent> activeEvents = new List<TimedEvent>();

    /// <summary>
    /// Index of the first event in events that has not been started; the entries before it have
    /// been started since the last rewind.
    /// </summary>
    private int nextEvent;
	
	/// <summary>
	/// Stores the type of cuepoint depending on whether it is the beginning or end of an event,
	/// and the time duration it takes for the event to start or finish.
	/// </summary>
	public class Cuepoint : IComparable<Cuepoint> {
		public enum CuepointType : int {EventStart, EventStop};
		public CuepointType type;
		public TimeSpan time;
		
		public Cuepoint(CuepointType eventType, TimeSpan eventTime) {
			this.type = eventType;
			this.time = eventTime;
		}
		
		/// <summary>
		/// Orders cuepoints by time only, so a start and a stop at the same moment compare equal.
		/// </summary>
		public int CompareTo(Cuepoint other) {
			return TimeSpan.Compare(time, other.time);
		}
	}
	/// <summary>
	/// One placement of an event object on the timeline. CompareTo orders by start time and Equals
	/// matches on the event object alone, so List.Contains and Remove treat an activeEvents copy as
	/// the same entry as its original.
	/// </summary>
	public class TimedEvent : IComparable<TimedEvent>, IEquatable<TimedEvent>, IEvent {
		public GameObject id;
		public TimeSpan time;
		public TimeSpan timeDuration;
		public int track;
		/// <summary>
		/// Set only on copies made by ActivateEvent; it points back to the entry in events so that
		/// a corrected duration reaches both.
		/// </summary>
		private TimedEvent originEvent;
		
		public TimedEvent(GameObject eventId, TimeSpan eventTime, TimeSpan eventTimeDuration, int eventTrack) {
			this.id = eventId;
			this.time = eventTime;
			this.timeDuration = eventTimeDuration;
			this.track = eventTrack;
		}
        public TimedEvent(GameObject eventId, TimeSpan eventTime, TimeSpan eventTimeDuration, int eventTrack, TimedEvent originEvent)
        {
            this.id = eventId;
            this.time = eventTime;
            this.timeDuration = eventTimeDuration;
            this.track = eventTrack;
            this.originEvent = originEvent;
        }

		public int CompareTo(TimedEvent other) {
			return TimeSpan.Compare(this.time, other.time);
		}
		
		public bool Equals(TimedEvent other) {
			return this.id == other.id;
		}

        /// <summary>
        /// Called from FixTime; writing the origin too keeps the stored entry in events in step
        /// with the active copy, so a later replay or scrub sees the new length.
        /// </summary>
        public void FixDuration(TimeSpan timeSpan)
        {
            if (originEvent != null)
            {
                originEvent.timeDuration = timeSpan;
            }
            this.timeDuration = timeSpan;
        }
	}

    /// <summary>
    /// Events refer to tracks by their index in tracks, not by reference.
    /// </summary>
    public class Track {
		public string name;
        public bool isActive;
		
		public Track(string name) {
			this.name = name;
            this.isActive = true;
		}

        /// <summary>
        /// CopySequence uses this so the new sequence does not share Track objects with the source.
        /// </summary>
        public Track GetCopy()
        {
            Track newTrack = new Track(this.name);
            newTrack.isActive = this.isActive;
            return newTrack;
        }
	}

    /// <summary>
    /// Holds Track objects; TimedEvent.track values index into it, which is why InsertTrack,
    /// RemoveTrack and MergeSequence renumber events.
    /// </summary>
    public ArrayList tracks = new ArrayList();
	
    #region sorting function not in use
    public static int CompareSequences(Sequence s1, Sequence s2) {
        return s1.name.CompareTo(s2.name);
    }

    public int Count {
        get { return events.Count; }
    }
    #endregion
   
    #region set sequence group
    /// <summary>
    /// Creates a GameObject under the shared Sequence Group parent, making that parent if the scene
    /// has none, then adds Sequence and GetData components. Tracks are numbered from 1, so
    /// numTracks 3 gives Track 1, Track 2 and Track 3; zero or less gives none.
    /// </summary>
    public static Sequence AddSequence(string name, int numTracks, TimeSpan duration) {
        GameObject seqGO = new GameObject(name);
        if (GameObject.Find("Sequence Group") != null)
        {
            seqGO.transform.parent = GameObject.Find("Sequence Group").transform;
        }
        else
        {
            GameObject seqGroupGO = new GameObject("Sequence Group");
            seqGO.transform.parent = seqGroupGO.transform;
        }
        Sequence seq = seqGO.AddComponent<Sequence>();
		seqGO.AddComponent<GetData>();
        for (int i = 1; i <= numTracks; i++)
            seq.tracks.Add(new Track(String.Format("Track {0}", i)));

        seq.duration = duration;
        return seq;
    }
	
	/// <summary>
	/// Moves all of s's tracks and events into this sequence. The Track objects themselves are
	/// added, not copied, and each event's time and track are changed in place.
	/// </summary>
	public void MergeSequence(Sequence s, bool appendEvents) {
		// SendMessage calls Reload on each script on s's GameObject before its tracks and events
		// are read.
		s.SendMessage("Reload");
		// Read before s's tracks are appended, so it becomes the offset for s's track indexes:
		// with 2 tracks here, s's track 0 becomes 2.
		int trackCount = tracks.Count;
		TimeSpan timeCount;
		
		// if appendEvents is selected use sequence's total time for time offset
		if (appendEvents) {
			// Appended events start where this sequence's last-starting event ends: if it starts
			// at 8s with a 2s GameEvent duration, an event of s at 1s moves to 11s.
			timeCount = LastEventTime;
		// else use 0s (start of current timeline)
		} else {
			timeCount = TimeSpan.Zero;
		}
        // for each track in new seq
        // add track to end of seq tracks
		foreach (Track t in s.tracks) {
            tracks.Add(t);
		}
        foreach (TimedEvent te in s.events) {
			te.time = te.time + timeCount;
			te.track = te.track + trackCount;
			events.Add(te);
			// Reparenting puts the event object under this sequence, where ReloadEvent's child
			// lookup will find it.
			te.id.transform.parent = this.transform;
		}
		// Adds s's duration whether or not events were appended, so with appendEvents false the
		// duration can exceed the last event's end.
		duration = duration + s.Duration;
		// Removes only the Sequence component of s; its GameObject stays, now without the moved
		// event children.
		DestroyImmediate(s);
	}

    /// <summary>
    /// Builds a separate sequence with cloned event objects. The new TimedEvents copy time,
    /// timeDuration and track but have no origin link, and the copy carries no playback state.
    /// </summary>
    public Sequence CopySequence(string newSequenceName)
    {
        GameObject seqGO = new GameObject(newSequenceName);
        if (GameObject.Find("Sequence Group") != null)
        {
            seqGO.transform.parent = GameObject.Find("Sequence Group").transform;
        }
        else
        {
            GameObject seqGroupGO = new GameObject("Sequence Group");
            seqGO.transform.parent = seqGroupGO.transform;
        }
        Sequence cs = seqGO.AddComponent<Sequence>();

        cs.duration = this.duration;
        foreach (Track track in tracks)
        {
            cs.tracks.Add(track.GetCopy());
        }

        foreach (TimedEvent te in events)
        {
            GameObject teGO = (GameObject)UnityEngine.Object.Instantiate(te.id);
            // Instantiate names a clone with a "(Clone)" suffix, and ReloadEvent finds events by
            // name, so the source name is restored.
            teGO.name = te.id.name;
            TimedEvent cte = new TimedEvent(teGO, te.time, te.timeDuration, te.track);
            cs.events.Add(cte);
            teGO.transform.parent = cs.transform;
        }
		seqGO.AddComponent<GetData>();
        return cs;
    }
	
	public void AddTrack(string name) {
		tracks.Add(new Track(name));
	}

    /// <summary>
    /// Events on the inserted index or after it move up one track so they stay with the same Track
    /// object: with tracks A and B and index 1, events on B go from 1 to 2.
    /// </summary>
    public void InsertTrack(int trackIndex, string name)
    {
        tracks.Insert(trackIndex, new Track(name));
        foreach (var e in events)
        {
            if (e.track >= trackIndex)
            {
                e.track++;
            }
        }
    }

    public void RemoveTrack(int trackIndex) {
        tracks.RemoveAt(trackIndex);
        int i = 0;
        // i only advances when an event is kept, because RemoveEvent shrinks the list under it;
        // events on the removed track are destroyed and those above it move down one.
        while (i < events.Count) {
            TimedEvent te = events[i];
            if (te.track == trackIndex) {
                RemoveEvent(te);
            } else {
                if (te.track > trackIndex) {
                    te.track--;
                }
                i++;
            }
        }
    }
    #endregion
	
    #region Events

    /// <summary>
    /// Each Add...Event method follows the same steps: instantiate the prefab named eventType from
    /// Resources/Events, name it, set its specific component only when eventType names that
    /// component, parent it under this sequence, set its GameEvent duration and register it through
    /// InsertEvent. Here a SwitchCameraEvent gets cam as its camera.
    /// </summary>
    public TimedEvent AddCamEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, UnityEngine.Object cam) {
        GameObject eventObject = UnityEngine.Object.Instantiate(Resources.Load("Events/" + eventType), UnityEngine.Vector3.zero, Quaternion.identity) as GameObject;
        eventObject.name = eventName;
        switch (eventType) {
            case "SwitchCameraEvent":
                eventObject.GetComponent<SwitchCameraEvent>().SetCamera = cam as Camera;
                break;
        }
		(eventObject.GetComponent<GameEvent>()).transform.parent = this.transform;
        eventObject.GetComponent<GameEvent>().duration = eventDuration;
        return InsertEvent(eventObject, trackIndex, eventTime, eventDuration);
    }
    
    #region Extra Events
	public TimedEvent AddExtraCamEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, UnityEngine.Object cam, int disable) {
        GameObject eventObject = UnityEngine.Object.Instantiate(Resources.Load("Events/" + eventType), UnityEngine.Vector3.zero, Quaternion.identity) as GameObject;
        eventObject.name = eventName;
        switch (eventType) {
            case "ExtraCameraEvent":
                eventObject.GetComponent<ExtraCameraEvent>().extraCamera = cam as Camera;
				eventObject.GetComponent<ExtraCameraEvent>().extraCameraName = (cam as Camera).name;
				// Any nonzero disable turns on disableAtEnd.
				eventObject.GetComponent<ExtraCameraEvent>().disableAtEnd = disable == 0 ? false : true;
                break;
        }
		(eventObject.GetComponent<GameEvent>()).transform.parent = this.transform;
        eventObject.GetComponent<GameEvent>().duration = eventDuration;
        return InsertEvent(eventObject, trackIndex, eventTime, eventDuration);
    }
    #endregion
    
    #region Anim Events

    /// <summary>
    /// The duration is set before Reload, and the value inserted is read back afterwards, so a
    /// duration changed by AnimEvent.Reload is what the timeline stores.
    /// </summary>
    public TimedEvent AddAnimEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, UnityEngine.Object animObj, AnimationState anAnimState, WrapMode aWrap, int additive) {
        GameObject eventObject = UnityEngine.Object.Instantiate(Resources.Load("Events/" + eventType), UnityEngine.Vector3.zero, Quaternion.identity) as GameObject;
        eventObject.name = eventName;
        eventObject.GetComponent<GameEvent>().duration = eventDuration;
        switch (eventType) {
            case "AnimEvent":
                // The clip is taken from the given AnimationState; additive is passed to
                // SetAdditive unchanged.
                eventObject.GetComponent<AnimEvent>().animationClip = anAnimState.clip;
                eventObject.GetComponent<AnimEvent>().obj = animObj as GameObject;
				eventObject.GetComponent<AnimEvent>().objName = (animObj as GameObject).name;
                eventObject.GetComponent<AnimEvent>().SetAdditive(additive);
                eventObject.GetComponent<AnimEvent>().animationWrapMode = aWrap;
				eventObject.GetComponent<AnimEvent>().Reload();
                break;
        }
		(eventObject.GetComponent<GameEvent>()).transform.parent = this.transform;
        return InsertEvent(eventObject, trackIndex, eventTime, (eventObject.GetComponent<GameEvent>().duration));
    }
    #endregion
    
    #region LoadLevelEvent
    public TimedEvent AddLoadLevelEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, string levelName) {
        GameObject eventObject = UnityEngine.Object.Instantiate(Resources.Load("Events/" + eventType), UnityEngine.Vector3.zero, Quaternion.identity) as GameObject;
        eventObject.name = eventName;
        switch (eventType) {
            case "LoadLevelEvent":
                eventObject.GetComponent<LoadLevelEvent>().levelName = levelName;
                break;
        }
		(eventObject.GetComponent<GameEvent>()).transform.parent = this.transform;
        eventObject.GetComponent<GameEvent>().duration = eventDuration;
        return InsertEvent(eventObject, trackIndex, eventTime, eventDuration);
    }
    #endregion
    
    #region PlayOtherSequenceEvent
    /// <summary>
    /// Stores both the sequence object and its name on the PlayOtherSequenceEvent.
    /// </summary>
    public TimedEvent AddPlayOtherSequenceEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject seqObject) {
        GameObject eventObject = UnityEngine.Object.Instantiate(Resources.Load("Events/" + eventType), UnityEngine.Vector3.zero, Quaternion.identity) as GameObject;
        eventObject.name = eventName;
        switch (eventType) {
            case "PlayOtherSequenceEvent":
                eventObject.GetComponent<PlayOtherSequenceEvent>().sequenceToPlay = (GameObject)(seqObject);
				eventObject.GetComponent<PlayOtherSequenceEvent>().sequenceName = (seqObject as GameObject).name;
                break;
        }
		(eventObject.GetComponent<GameEvent>()).transform.parent = this.transform;
        eventObject.GetComponent<GameEvent>().duration = eventDuration;
        return InsertEvent(eventObject, trackIndex, eventTime, eventDuration);
    }
    #endregion

    #region Audio Events

    public TimedEvent AddAudioFadeEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject audioObject, int fadeInOut)
	{
        GameObject eventObject = UnityEngine.Object.Instantiate(Resources.Load("Events/" + eventType), UnityEngine.Vector3.zero, Quaternion.identity) as GameObject;
        eventObject.name = eventName;
		
        switch (eventType)
		{
		    case "AudioFadeEvent":
			    eventObject.GetComponent<AudioFadeEvent>().audioObject = audioObject as GameObject;
				eventObject.GetComponent<AudioFadeEvent>().audioObjectName = (audioObject as GameObject).name;
				// 0 sets fadeOut and 1 sets fadeIn; any other value sets neither flag.
				if (fadeInOut == 0)
				{
				    eventObject.GetComponent<AudioFadeEvent>().fadeOut = true;
				}
				else if (fadeInOut == 1)
				{
				    eventObject.GetComponent<AudioFadeEvent>().fadeIn = true;
				}
				break;
		}

		(eventObject.GetComponent<GameEvent>()).transform.parent = this.transform;
        eventObject.GetComponent<GameEvent>().duration = eventDuration;
        return InsertEvent(eventObject, trackIndex, eventTime, eventDuration);
	}

    public TimedEvent AddAudioStartStopEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject audioObject, int startStopAudio)
	{
        GameObject eventObject = UnityEngine.Object.Instantiate(Resources.Load("Events/" + eventType), UnityEngine.Vector3.zero, Quaternion.identity) as GameObject;
        eventObject.name = eventName;
		
        switch (eventType)
		{
		    case "AudioStartStopEvent":
			    eventObject.GetComponent<AudioStartStopEvent>().audioObject = audioObject as GameObject;
				eventObject.GetComponent<AudioStartStopEvent>().audioObjectName = (audioObject as GameObject).name;
				// 0 sets stopAudio and 1 sets startAudio; any other value sets neither flag.
				if (startStopAudio == 0)
				{
				    eventObject.GetComponent<AudioStartStopEvent>().stopAudio = true;
				}
				else if (startStopAudio == 1)
				{
				    eventObject.GetComponent<AudioStartStopEvent>().startAudio = true;
				}
				break;
		}

		(eventObject.GetComponent<GameEvent>()).transform.parent = this.transform;
        eventObject.GetComponent<GameEvent>().duration = eventDuration;
        return InsertEvent(eventObject, trackIndex, eventTime, eventDuration);
	}

    #endregion
    
    #region Walk Events

    public TimedEvent AddWalkEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject walkObject, GameObject markerObject) {
        GameObject eventObject = UnityEngine.Object.Instantiate(Resources.Load("Events/" + eventType), UnityEngine.Vector3.zero, Quaternion.identity) as GameObject;
        eventObject.name = eventName;
        switch (eventType) {
            case "WalkEvent":
                eventObject.GetComponent<WalkEvent>().obj = (walkObject);
                eventObject.GetComponent<WalkEvent>().objName = (walkObject as GameObject).name;
                eventObject.GetComponent<WalkEvent>().destination = (markerObject);
                eventObject.GetComponent<WalkEvent>().destinationName = (markerObject as GameObject).name;
                break;
        }
		(eventObject.GetComponent<GameEvent>()).transform.parent = this.transform;
        eventObject.GetComponent<GameEvent>().duration = eventDuration;
        return InsertEvent(eventObject, trackIndex, eventTime, eventDuration);
    }
    #endregion
    
    #region AutoWalk Events
    public TimedEvent AddAutoWalkEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject walkObject, GameObject markerObject) {
        GameObject eventObject = UnityEngine.Object.Instantiate(Resources.Load("Events/" + eventType), UnityEngine.Vector3.zero, Quaternion.identity) as GameObject;
        eventObject.name = eventName;
        switch (eventType) {
            case "AutoWalkEvent":
                eventObject.GetComponent<AutoWalkEvent>().obj = (walkObject as GameObject);
                eventObject.GetComponent<AutoWalkEvent>().objName = (walkObject as GameObject).name;
                eventObject.GetComponent<AutoWalkEvent>().destination = (markerObject as GameObject);
                eventObject.GetComponent<AutoWalkEvent>().destinationName = (markerObject as GameObject).name;
                break;
        }
		(eventObject.GetComponent<GameEvent>()).transform.parent = this.transform;
        eventObject.GetComponent<GameEvent>().duration = eventDuration;
        return InsertEvent(eventObject, trackIndex, eventTime, eventDuration);
    }
    #endregion

    #region Blink Event

    public TimedEvent AddBlinkEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject blinkObject)
    {
        GameObject eventObject = UnityEngine.Object.Instantiate(Resources.Load("Events/" + eventType), UnityEngine.Vector3.zero, Quaternion.identity) as GameObject;
        eventObject.name = eventName;
        switch (eventType)
        {
            case "BlinkEvent":
                eventObject.GetComponent<BlinkEvent>().obj = blinkObject as GameObject;
				eventObject.GetComponent<BlinkEvent>().objName = (blinkObject as GameObject).name;
				break;
        }
		(eventObject.GetComponent<GameEvent>()).transform.parent = this.transform;
        eventObject.GetComponent<GameEvent>().duration = eventDuration;
        return InsertEvent(eventObject, trackIndex, eventTime, eventDuration);
	}

    #endregion
    
    #region EyesLook Event

    public TimedEvent AddEyesLookEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject eyesLookObject) {
        GameObject eventObject = UnityEngine.Object.Instantiate(Resources.Load("Events/" + eventType), UnityEngine.Vector3.zero, Quaternion.identity) as GameObject;
        eventObject.name = eventName;
        switch (eventType) {
            case "EyesLookEvent":
                eventObject.GetComponent<EyesLookEvent>().obj = eyesLookObject as GameObject;
                eventObject.GetComponent<EyesLookEvent>().objName = (eyesLookObject as GameObject).name;
                break;
        }
		(eventObject.GetComponent<GameEvent>()).transform.parent = this.transform;
        eventObject.GetComponent<GameEvent>().duration = eventDuration;
        return InsertEvent(eventObject, trackIndex, eventTime, eventDuration);
    }
    #endregion

    #region HeadLook Event

    public TimedEvent AddHeadLookEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject headLookObject) {
        GameObject eventObject = UnityEngine.Object.Instantiate(Resources.Load("Events/" + eventType), UnityEngine.Vector3.zero, Quaternion.identity) as GameObject;
        eventObject.name = eventName;
        switch (eventType) {
            case "HeadLookEvent":
                eventObject.GetComponent<HeadLookEvent>().obj = headLookObject as GameObject;
                eventObject.GetComponent<HeadLookEvent>().objName = (headLookObject as GameObject).name;
                break;
        }
		(eventObject.GetComponent<GameEvent>()).transform.parent = this.transform;
        eventObject.GetComponent<GameEvent>().duration = eventDuration;
        return InsertEvent(eventObject, trackIndex, eventTime, eventDuration);
    }
    #endregion
    
    #region Telelport Event

    public TimedEvent AddTeleportEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject telObject, GameObject markerObject) {
        GameObject eventObject = UnityEngine.Object.Instantiate(Resources.Load("Events/" + eventType), UnityEngine.Vector3.zero, Quaternion.identity) as GameObject;
        eventObject.name = eventName;
        switch (eventType) {
            case "TeleportEvent":
                eventObject.GetComponent<TeleportEvent>().obj = telObject as GameObject;
                eventObject.GetComponent<TeleportEvent>().objName = (telObject as GameObject).name;
                eventObject.GetComponent<TeleportEvent>().teleportMarker = markerObject as GameObject;
                eventObject.GetComponent<TeleportEvent>().teleportMarkerName = (markerObject as GameObject).name;
                break;
        }
		(eventObject.GetComponent<GameEvent>()).transform.parent = this.transform;
        eventObject.GetComponent<GameEvent>().duration = eventDuration;
        return InsertEvent(eventObject, trackIndex, eventTime, eventDuration);
    }
    #endregion
    
    #region Emotion Event
    public TimedEvent AddEmotionEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject emotionObject, string emotionName) {
        GameObject eventObject = UnityEngine.Object.Instantiate(Resources.Load("Events/" + eventType), UnityEngine.Vector3.zero, Quaternion.identity) as GameObject;
        eventObject.name = eventName;
        switch (eventType) {
            case "EmotionEvent":
                eventObject.GetComponent<EmotionEvent>().obj = emotionObject as GameObject;
                eventObject.GetComponent<EmotionEvent>().objName = (emotionObject as GameObject).name;
                break;
        }
        // This runs outside the switch, for any eventType; Enum.Parse here is case-sensitive and
        // throws ArgumentException for a name that is not in emotionEnum.
        eventObject.GetComponent<EmotionEvent>().emotion = (EmotionEvent.emotionEnum) Enum.Parse(typeof(EmotionEvent.emotionEnum), emotionName);
		(eventObject.GetComponent<GameEvent>()).transform.parent = this.transform;
        eventObject.GetComponent<GameEvent>().duration = eventDuration;
        return InsertEvent(eventObject, trackIndex, eventTime, eventDuration);
    }
    #endregion
    
    #region Eyes Event

    public TimedEvent AddEyesEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject eyesObject, int eyesIndex) {
        GameObject eventObject = UnityEngine.Object.Instantiate(Resources.Load("Events/" + eventType), UnityEngine.Vector3.zero, Quaternion.identity) as GameObject;
		eventObject.name = eventName;
        switch (eventType) {
            case "EyesEvent":
                eventObject.GetComponent<EyesEvent>().obj = eyesObject as GameObject;
                eventObject.GetComponent<EyesEvent>().objName = (eyesObject as GameObject).name;
                // The index is cast to eyesEnum as is, so it must follow that enum's order.
                eventObject.GetComponent<EyesEvent>().eyes = (EyesEvent.eyesEnum)eyesIndex;
                break;
        }
		(eventObject.GetComponent<GameEvent>()).transform.parent = this.transform;
        eventObject.GetComponent<GameEvent>().duration = eventDuration;
        return InsertEvent(eventObject, trackIndex, eventTime, eventDuration);
    }
    #endregion

    #region LookAt Event

    public TimedEvent AddLookAtEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject lookObject, GameObject lookedAtObject) {
        GameObject eventObject = UnityEngine.Object.Instantiate(Resources.Load("Events/" + eventType), UnityEngine.Vector3.zero, Quaternion.identity) as GameObject;
        eventObject.name = eventName;
        switch (eventType) {
            case "LookAtEvent":
                // LookAtEvent stores Transforms rather than GameObjects, together with their
                // names.
                eventObject.GetComponent<LookAtEvent>().character = ((GameObject)lookObject).transform;
                eventObject.GetComponent<LookAtEvent>().characterName = ((GameObject)lookObject).transform.name;
                eventObject.GetComponent<LookAtEvent>().target = ((GameObject)lookedAtObject).transform;
                eventObject.GetComponent<LookAtEvent>().targetName = ((GameObject)lookedAtObject).transform.name;
                break;
        }
		(eventObject.GetComponent<GameEvent>()).transform.parent = this.transform;
        eventObject.GetComponent<GameEvent>().duration = eventDuration;
        return InsertEvent(eventObject, trackIndex, eventTime, eventDuration);
    }
    #endregion

    /// <summary>
    /// The generic form, with no type-specific setup; AddSwitchToCameraEvent and AddDialogEvent
    /// fill in their components after it returns.
    /// </summary>
    public TimedEvent AddEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration) {
        GameObject eventObject = UnityEngine.Object.Instantiate(Resources.Load("Events/" + eventType), UnityEngine.Vector3.zero, Quaternion.identity) as GameObject;
        eventObject.name = eventName;
		(eventObject.GetComponent<GameEvent>()).transform.parent = this.transform;
        eventObject.GetComponent<GameEvent>().duration = eventDuration;
        return InsertEvent(eventObject, trackIndex, eventTime, eventDuration);
    }

    /// <summary>
    /// Re-registers an event object that already exists as a direct child with this name, without
    /// instantiating anything, and returns null when there is no such child. With duplicate names
    /// Transform.Find returns the first match.
    /// </summary>
    public TimedEvent ReloadEvent(int trackIndex, string eventName, TimeSpan eventTime, TimeSpan eventDuration) {
        Transform childT = this.transform.Find(eventName);
        if (childT == null) {
            return null;
        }
        GameObject eventObject = childT.gameObject;
        eventObject.GetComponent<GameEvent>().duration = eventDuration;
        return InsertEvent(eventObject, trackIndex, eventTime, eventDuration);
    }

    /// <summary>
    /// Raises duration to cover the new event and never lowers it: with duration 10s, an event at
    /// 9s lasting 3s makes it 12s. The list is sorted after every add to keep start order;
    /// List.Sort is not stable, so events with equal start times may change places.
    /// </summary>
    private TimedEvent InsertEvent(GameObject e, int trackIndex, TimeSpan eventTime, TimeSpan eventDuration) {
        if((eventTime + eventDuration) > duration) {
            duration = eventTime + eventDuration;
        }
		TimedEvent te = new TimedEvent(e, eventTime, eventDuration, trackIndex);
        events.Add(te);
		events.Sort();
		return te;
    }

    /// <summary>
    /// Only the GameEvent's duration changes here; te.timeDuration keeps its old value until
    /// FixTime sees the difference when the event next plays. The duration grows to fit but never
    /// shrinks.
    /// </summary>
    public void EditEvent(TimedEvent te, int trackIndex, string eventName, TimeSpan eventTime, TimeSpan eventDuration) {
        if ((eventTime + eventDuration) > duration) {
            duration = eventTime + eventDuration;
        }
        te.track = trackIndex;
        te.id.name = eventName;
        te.time = eventTime;
        te.id.GetComponent<GameEvent>().duration = eventDuration;
        events.Sort();
    }

    /// <summary>
    /// If the event is active, it is rewound before it is destroyed. nextEvent moves down with the
    /// events after a removed one that was already reached, and is clamped so that it never points
    /// past the shortened list.
    /// </summary>
    public void RemoveEvent(TimedEvent te){
        // Contains and Remove use TimedEvent.Equals, which compares event objects, so this finds
        // the copy made by ActivateEvent.
        if(activeEvents.Contains(te)){
            te.id.GetComponent<GameEvent>().Rewind();
            activeEvents.Remove(te);
        }
        // Looked up before the removal below, since afterwards IndexOf would return -1.
        int index = events.IndexOf(te);
        if(index >= 0 && index < nextEvent){
            nextEvent--;
        }
        events.Remove(te);
        DestroyImmediate (te.id);
        if(nextEvent>events.Count){
            nextEvent = events.Count;
        }
    }

    /// <summary>
    /// Clones the source event object with its component settings and inserts it at a new time and
    /// track, using the source's GameEvent duration.
    /// </summary>
    public TimedEvent CopyEvent(TimedEvent te, int trackIndex, string eventName, TimeSpan eventTime) {
        GameObject eventObject = (GameObject)GameObject.Instantiate(te.id, Vector3.zero, Quaternion.identity);
        eventObject.name = eventName;
        eventObject.GetComponent<GameEvent>().transform.parent = this.transform;
        eventObject.GetComponent<GameEvent>().duration = te.id.GetComponent<GameEvent>().duration;
        return InsertEvent(eventObject, trackIndex, eventTime, eventObject.GetComponent<GameEvent>().duration);
    }

    #endregion

    #region Play & Stop

    /// <summary>
    /// When resuming from pause, startTime is re-anchored and active events play again at the same
    /// position. A fresh play clears skip mode; a play while running keeps the clock. The busy and
    /// GUI-off counters are raised at most once per play, guarded by their flags.
    /// </summary>
    public void Play(SequenceEnded endDelegate) {
		if(!hideDebugOutput)
		    Debug.Log("Playing sequence " + this.gameObject.name);
		
        // On resume, anchoring startTime this way makes Update compute time equal to the paused
        // position; each active event is played again, and FixTime may correct its length.
        if (isPaused) {
            startTime = SystemTime - time;
            bool fixTime = false;
            foreach (TimedEvent ae in activeEvents) {
                GameEvent ge = ae.id.GetComponent<GameEvent>();
                ge.SetParent(this);
                ge.Play();
                fixTime |= FixTime(ge, ae, time);
            }
            if (fixTime) {
                activeEvents.Sort(CompareEventsByEndTime);
            }
           
            isPaused = false;
        }
        else if (!isPlaying) {
            // Clears leftover skip state so Update does not watch an old skippingEvent; the clock
            // restarts at zero while nextEvent stays where it is.
            skippingOccurred = false;
            startTime = SystemTime;
        }

        if (!IsBackgroundSequence())
        {
            // IsBusy is set on every play of a non-background sequence, even when keepBusy holds
            // back the counter below.
            PosGuiLayers.IsBusy = true;
        }
        isPlaying = true;
        isStopped = false;
        // A null delegate keeps whatever delegate an earlier Play stored, so Play() after Play(d)
        // still calls d on stop.
        if (endDelegate != null)
        {
            stopDelegate = endDelegate;
        }

		if(!busyCounterIncreased && !IsBackgroundSequence() && !keepBusy){
			busyCounterIncreased = true;
			PosGuiLayers.IncrementBusySequenceCounter();
			if(!hideDebugOutput)
			    Debug.Log("Increasing busy counter to "+PosGuiLayers.CurrentBusySequences);
		}
		if (!guiOffCounterIncreased && isGUIOff && !IsBackgroundSequence())
        {
			guiOffCounterIncreased = true;
			PosGuiLayers.IncrementGUIOffCounter();
		}
	}

	public void Play()
	{
		Play(null);
	}
	
    /// <summary>
    /// Pauses the active events and freezes the timeline clock; Update keeps advancing SystemTime,
    /// and Play re-anchors startTime on resume.
    /// </summary>
    public void Pause() {
        foreach (TimedEvent ae in activeEvents)
        {
            ae.id.GetComponent<GameEvent>().Pause();
        }

        isPlaying = false;
        isPaused = true;
    }

    /// <summary>
    /// Clearing the delegate first lets Stop run its full cleanup without calling back whoever
    /// started the sequence.
    /// </summary>
    public void Cancel() {
		this.stopDelegate = null;
        Stop();
    }

    public void Stop() {
		if(!hideDebugOutput)
		    Debug.Log("Stopped sequence " + this.gameObject.name);

        // Only active events carrying a DialogEvent or SubtitleEvent component are stopped and
        // removed here, with a warning; the others are left to the scrub back to zero below.
        int i = 0;
        while (i < activeEvents.Count)
        {
            GameEvent ge = null;

            var de = activeEvents[i].id.GetComponent<DialogEvent>();
            if (de != null) ge = de;
            var se = activeEvents[i].id.GetComponent<SubtitleEvent>();
            if (se != null) ge = se;

            if (ge != null)
            {
                Debug.LogWarning(
                    "active event stopped due to extending beyond the end of the sequence: " + 
                    activeEvents[i].id.name
                );
                activeEvents[i].id.GetComponent<GameEvent>().Stop();
                activeEvents.RemoveAt(i);
            }
            else i++;
        }

        isPlaying = false;
        isPaused = false;
        // For the "Skip To End" menu entry. Make sure it is turned off
        if (skippingOccurred && PosGuiLayers.SkippingGameEvent) {
           PosGuiLayers.SkippingGameEvent = false;
        }
        // A stopped sequence no longer watches for the end of its skip.
        skippingOccurred = false;

        if (!isStopped)
        {
            isStopped = true;
        }
        // When the clock is past zero, this rewinds every started event, moves nextEvent back to
        // the first event and resets startTime, so the next Play begins at the start.
        Scrub(new TimeSpan());

        // Each counter is lowered only if this sequence's Play raised it.
        if (busyCounterIncreased)
        {
            busyCounterIncreased = false;
            PosGuiLayers.DecrementBusySequenceCounter();
            if(!hideDebugOutput)
		        Debug.Log("Decreasing busy counter to " + PosGuiLayers.CurrentBusySequences);
        }
		if(guiOffCounterIncreased) {
			guiOffCounterIncreased = false;
			PosGuiLayers.DecrementGUIOffCounter();
		}

        if (stopDelegate != null)
        {
            // The delegate is cleared before it is invoked, so a callback that calls Play with a
            // new delegate keeps it, and a nested Stop does not call this one again.
            var t = stopDelegate;
            stopDelegate = null;
            t(null, null);
        }
    }

    #endregion

    public int GetNextEvent() {
        return nextEvent;
    }

    /// <summary>
    /// Stops active events from the front while their end is at or before the clock; since
    /// activeEvents is sorted by end time, the first event still running ends the loop. With ends
    /// at 2s and 5s and time 3s, only the first is stopped.
    /// </summary>
    private void DeactivateEvents() {
        while (activeEvents.Count > 0) {
            if ((activeEvents[0].time + activeEvents[0].timeDuration) > time) {
                break;
            }
            activeEvents[0].id.GetComponent<GameEvent>().Stop();
            activeEvents.RemoveAt(0);
        }
    }

    private static int CompareEventsByEndTime(TimedEvent x, TimedEvent y) {
        TimeSpan end1 = x.time + x.timeDuration;
        TimeSpan end2 = y.time + y.timeDuration;
        return end1.CompareTo(end2);
    }

    /// <summary>
    /// Adds a copy rather than the entry itself, linked back through originEvent so FixTime can
    /// change the active and stored lengths together; resorting keeps the end-time order
    /// DeactivateEvents needs.
    /// </summary>
    private TimedEvent ActivateEvent(int eventIndex) {
        TimedEvent te = new TimedEvent(events[eventIndex].id, events[eventIndex].time,
            events[eventIndex].timeDuration, events[eventIndex].track, events[eventIndex]);
        activeEvents.Add(te);
        activeEvents.Sort(CompareEventsByEndTime);
        return te;
    }

    /// <summary>
    /// Moving forward, each event starting up to the target is played in order at its own start
    /// time, with ended events stopped first, as Update would do. Moving backward, events from the
    /// cursor down to the target are rewound and the cursor moves back. In both cases activeEvents
    /// is then rebuilt from scratch.
    /// </summary>
    public void Scrub(TimeSpan time) {
        if (time > this.time) {
            // Remembered so that only a stop caused by one of these Play calls ends the scrub
            // early.
            bool wasStopped = isStopped;
			while (nextEvent < events.Count && events[nextEvent].time <= time) {
				// Setting the clock to each event's start before deactivating stops the events
				// that ended before it, in end order.
				this.time = events[nextEvent].time;
				DeactivateEvents();

                var te = ActivateEvent(nextEvent);
                var ge = te.id.GetComponent<GameEvent>();
                ge.SetParent(this);
                ge.Play();
                if (isStopped && !wasStopped) {
                    // The event stopped this sequence (StopSequenceEvent), which rewound it.
                    return;
                }
				if (FixTime(ge, te, time)) {
					activeEvents.Sort(CompareEventsByEndTime);
				}
			    nextEvent++;
			}
            this.time = time;
            DeactivateEvents();
        }
        else if (time < this.time) {
            // Events starting exactly at the target are rewound too: with events at 2s, 4s and 6s
            // reached and a target of 4s, the 6s and 4s events are rewound and the cursor sits on
            // the 4s one.
            while (nextEvent > 0 && events[nextEvent - 1].time >= time) {
                events[nextEvent - 1].id.GetComponent<GameEvent>().Rewind();
                nextEvent--;
            }
            this.time = time;
        }
        // Anchors the clock so a playing Update continues from the scrubbed position.
        startTime = SystemTime - time;

        // Rebuilds the active set: each event already started whose GameEvent end is at or after
        // the clock becomes active again and is scrubbed to its local offset, so an event at 3s
        // with the clock at 5s gets Scrub(2s). The scan stops at the first event starting after
        // the clock, relying on start order.
        activeEvents.Clear();
        for (int i = 0; i < events.Count; i++) {
            if (events[i].time > time) {
                break;
            }
            if ((events[i].time + events[i].id.GetComponent<GameEvent>().duration) >= time) {
                ActivateEvent(i);
                events[i].id.GetComponent<GameEvent>().Scrub(this.time - events[i].time);
            }
        }
    }

    /// <summary>
    /// Uses the GameEvent's duration, not the stored timeDuration, and only the first entry for e;
    /// nothing happens when e is not in this sequence.
    /// </summary>
    public void ScrubToEndOfEvent(GameEvent e) {
        foreach (TimedEvent ae in events)
            if (ae.id.GetComponent<GameEvent>() == e) {
                Scrub(ae.time + e.duration);
                break;
            }
    }

    public void ScrubNearEndOfEvent(GameEvent e) {
        foreach (TimedEvent ae in events)
            if (ae.id.GetComponent<GameEvent>() == e) {
                // Events shorter than half a second are left alone; otherwise the target is half a
                // second before the end, so an event at 10s lasting 3s gives 12.5s. Scrubbing only
                // happens forward, so a clock already past that point stays where it is.
                if (e.duration.TotalSeconds < 0.5) {
                    return;
                }
                TimeSpan endTime = ae.time + e.duration - TimeSpan.FromSeconds(0.5);
                if (endTime > time) {
                    Scrub(endTime);
                }
                break;
            }
    }

	void Awake() {
	}
	
	/// <summary>
	/// Makes sure each sequence has GetData and sits under the shared Sequence Group object,
	/// creating that object when none exists; it also runs in edit mode.
	/// </summary>
	void Start() {
        // if there is no GetData component, add one
        if(GetComponent<GetData>() == null) {
            this.gameObject.AddComponent<GetData>();
        }
		if(GameObject.Find("Sequence Group") != null){
			this.transform.parent = GameObject.Find("Sequence Group").transform;
		}else{
			GameObject seqGroupGO = new GameObject("Sequence Group");
			this.transform.parent = seqGroupGO.transform;
		}
    }
	
	/// <summary>
	/// The seconds counterpart of systemTime, starting at the same one hour; Update advances this
	/// float and derives the DateTime from it.
	/// </summary>
	private float systemTimeInSeconds = 60 * 60;
	
	void Update() {
		// The candidate time for this frame, kept only if skip mode does not hold it back; 1e7
		// converts seconds to DateTime ticks.
		float newSystemTimeInSeconds = this.systemTimeInSeconds + Time.deltaTime;
        DateTime newSystemTime = new DateTime((long)(1e7f * newSystemTimeInSeconds));

        // If we're in "Skip To End"-mode and then we need to check if we should turn this mode off
        bool updateSystemTime = false;
        if (skippingOccurred && PosGuiLayers.SkippingGameEvent)
        {
            bool shouldTurnOff = false;

            // Positions on the sequence's own clock before and after this frame, both measured
            // from startTime.
            TimeSpan oldTime = systemTime - startTime;
            TimeSpan newTime = newSystemTime - startTime;

            // I.) If this sequence will end in the new Update call we should turn "Skip To End" off
            var sTime = skippingEvent.time + skippingEvent.timeDuration;
            // True only when the skipped event's stored end falls inside this frame's step.
            if (oldTime < sTime && newTime >= sTime) {
                Debug.Log("Early skip stop 1");
                shouldTurnOff = true;
            }

            // II.) If there is an SkippableEvent, DialogEvent or SubtitleEvent starting in the new
            // Update call we should turn "Skip To End" off
            if (!shouldTurnOff)
            {
                foreach (var te in events)
                {
                    // Only events that start after the skipped event are checked.
                    if (te.time <= skippingEvent.time) continue;

                    if (oldTime < te.time && newTime >= te.time)
                    {
                        var ge = te.id.GetComponent<GameEvent>();
                        if (ge is SkippableEvent || ge is DialogEvent || ge is SubtitleEvent)
                        {
                            Debug.Log("Early skip stop 2");
                            shouldTurnOff = true;
                            break;
                        }
                    }
                }
            }

            // III.) If we should shut off the mode we do not update the system time
            if(shouldTurnOff) PosGuiLayers.SkippingGameEvent = false;
            else updateSystemTime = true;
        }
        else
        {
            updateSystemTime = true;
        }

        // Update the system time if that is now called for
        if (updateSystemTime)
        {
            this.systemTimeInSeconds = newSystemTimeInSeconds;
            this.systemTime = newSystemTime;
        }
		
        // While playing, time follows the system clock; on a frame where skip mode held the system
        // time back, the clock stays put.
        if (isPlaying) {
            time = SystemTime - startTime;
            DeactivateEvents();
            int activatedEvents = 0;
            // Every event whose start has been reached starts in this frame, until one pauses it.
            while (isPlaying && nextEvent < events.Count && time >= events[nextEvent].time) {
                var te = ActivateEvent(nextEvent);
                var ge = te.id.GetComponent<GameEvent>();
                ge.SetParent(this);
                ge.Play();
                if (isStopped) {
                    // The event stopped this sequence (StopSequenceEvent), which rewound it.
                    return;
                }
                // Resorting after a length change keeps activeEvents in end-time order before the
                // next event is added.
                if (FixTime(ge, te, time)) {
                    activeEvents.Sort(CompareEventsByEndTime);
                }
                nextEvent++;
                activatedEvents++;
            }
			if (activatedEvents > 1) {
				Debug.Log("Activated multiple events in one Update call: " + activatedEvents);
			}
            // Once the cursor has passed every event, playback stops when the clock reaches
            // duration or when no started event is still running, whichever comes first.
            if (nextEvent >= events.Count) {
                if (time >= duration || activeEvents.Count == 0) {
                    Stop();
                }
            }
        }
    }

	#region Dynamic Event Creation

    /// <summary>
    /// Builds a generic SwitchCameraEvent through AddEvent and then sets cam2; the camera is not
    /// set when the prefab lacks that component.
    /// </summary>
    public IEvent AddSwitchToCameraEvent(int trackIndex, Camera camera, string eventName, TimeSpan eventTime, TimeSpan eventDuration) {
        var te = AddEvent(trackIndex, "SwitchCameraEvent", eventName, eventTime, eventDuration);

        SwitchCameraEvent sce = te.id.GetComponent<SwitchCameraEvent>();
        if (sce != null) {
            sce.cam2 = camera;
        }

        return te;
    }

    /// <summary>
    /// The same pattern for dialog: the line identifiers and speaker are set, then UpdateImported
    /// is called on the component.
    /// </summary>
    public IEvent AddDialogEvent(int trackIndex, Guid lineUuid, string lineID, string text, string eventName, TimeSpan eventTime, TimeSpan eventDuration, string speaker) {
        var te = AddEvent(trackIndex, "DialogEvent", eventName, eventTime, eventDuration);

        DialogEvent de = te.id.GetComponent<DialogEvent>();
        if (de != null) {
            de.lineUUID = lineUuid;
            de.lineID = lineID;
		    de.speakerName = speaker;
            de.UpdateImported();
        }

        return te;
    }

    #endregion
	
	#region LINKED PARAMETERS
	
	/// <summary>
	/// Replaces spaces, single quotes and double quotes with underscores, so "It's on" becomes
	/// "It_s_on"; null is returned unchanged.
	/// </summary>
	public static string FilterSequenceName(string name) {
		if(name == null) return name;
		
		name = name.Replace(" ", "_");
		name = name.Replace("'", "_");
		name = name.Replace("\"", "_");
		return name;
	}
	#endregion

    /// <summary>
    /// Reconciles the stored length of an active event with its GameEvent's duration, which may
    /// differ after Play or Scrub, and returns true when they differed so callers resort
    /// activeEvents. Only growth moves the timeline: diff is the extra time plus 10 ms, duration
    /// grows by diff, and each event starting at or after the old end moves by diff. For example,
    /// an event at 2s stored as 3s that reports 4s has an old end of 5s and a diff of 1.01s, so an
    /// event at 5s moves to 6.01s.
    /// </summary>
    private bool FixTime(GameEvent gameEvent, TimedEvent activeEvent, TimeSpan time) {
        if (gameEvent.duration != activeEvent.timeDuration)
        {
            // The old end is taken before FixDuration changes timeDuration.
            TimeSpan endTime = activeEvent.time + activeEvent.timeDuration;

            TimeSpan diff = new TimeSpan(0);
            if (gameEvent.duration > activeEvent.timeDuration)
            {
                diff = gameEvent.duration - activeEvent.timeDuration + new TimeSpan(0, 0, 0, 0, 10);
            }
            activeEvent.FixDuration(gameEvent.duration);

            if (diff.Ticks > 0) {
                duration += diff;
                // Events shifted because they start at or after the old end all move by the same
                // amount, so their order among themselves is kept; when the active event is a
                // dialog, later dialog events that start before its old end move as well.
                foreach (TimedEvent te in events) {
                    if (te.time >= endTime) {
                        te.time += diff;
                    }
                    else if (activeEvent.id.GetComponent<DialogEvent>() != null &&
                             te.id.GetComponent<DialogEvent>() != null && te.time > activeEvent.time) {
                        te.time += diff;
                    }
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Records the active copy whose GameEvent is doing the skip and turns on skip watching in
    /// Update; when no active event matches, skippingEvent keeps its previous value but the flag is
    /// still set.
    /// </summary>
    public void NotifySkippingOccurred(GameEvent gameEvent)
    {
        foreach (var e in activeEvents)
        {
            if (e.id.GetComponent<GameEvent>() == gameEvent)
            {
                skippingEvent     = e;
                break;
            }
        }
        skippingOccurred = true;
    }
	
	/// <summary>
	/// Called by Stop with two nulls and cleared just before the call.
	/// </summary>
	protected SequenceEnded stopDelegate;

	/// <summary>
	/// Mocap recording makes every sequence count as background, so while it lasts none of them set
	/// IsBusy or raise the counters.
	/// </summary>
	bool IsBackgroundSequence() {
		return isBackgroundSequence || PosGuiLayers.RecordingMocap;
	}
}
