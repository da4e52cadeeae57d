/*
 * Builds a Sequence's tracks and events from a serialized SequenceData text asset, in the editor
 * too, since the class runs in edit mode. Start calls Reload, which loads the text once per
 * component, deserializes it, sets the sequence duration, calls AddTrack when the track count
 * differs and hands each event to Sequence.ReloadEvent.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
/////// For Using Event Sequencer ///////
/////// Gets The Data From The XML File ///////
public class GetData : MonoBehaviour
{
	private SequenceData storedData;
	private string _data;
	
	/// <summary>
	/// Set before loading, so Reload does its work only once per component instance, even if the
	/// asset is missing.
	/// </summary>
	private bool loaded = false;

    public void Start()
    {
        Reload();
    }

    public void Reload()
    {
        if (!loaded)
        {
            loaded = true;

            storedData = new SequenceData();

            LoadXML();

            if (_data != null)
            {
                // Deserialize the xml data into a SequenceData object
                storedData = (SequenceData)SequenceData.DeserializeObject(_data);

                // Assign it to the sequence
                GetComponent<Sequence>().Duration = TimeSpan.Parse(storedData.data.sequenceLength);

                // When the counts differ, AddTrack is called numOfTracks times whatever tracks
                // exist already; without stored names they are called Track 0, Track 1 and so on.
                if (GetComponent<Sequence>().tracks.Count != storedData.data.numOfTracks)
                {
                    if (storedData.data.trackNames.Count == 0)
                    {
                        for (int i = 0; i < storedData.data.numOfTracks; i++)
                        {
                            GetComponent<Sequence>().AddTrack(string.Format("Track {0}", i));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < storedData.data.numOfTracks; i++)
                        {
                            GetComponent<Sequence>().AddTrack(storedData.data.trackNames[i]);
                        }
                    }
                }

                // Distribute all the events into their appropriate track
                for (int i = 0; i < storedData.data.eventName.Count; i++)
                {
                    // eventTrack, eventName, eventTime and eventDuration are parallel lists read
                    // at the same index; only NullReferenceException is caught, so a badly
                    // formatted time from TimeSpan.Parse still throws.
                    try
                    {
                        GetComponent<Sequence>().ReloadEvent(storedData.data.eventTrack[i], storedData.data.eventName[i],
                            TimeSpan.Parse(storedData.data.eventTime[i]), TimeSpan.Parse(storedData.data.eventDuration[i]));
                    }
                    catch (NullReferenceException)
                    {
                        Debug.LogWarning("Failed to load event " + storedData.data.eventName[i] + " in Sequence " + transform.name);
                    }
                }
            }
        }
    }

	public void LoadXML()
	{
		Sequence sequence = GetComponent<Sequence>();
		
		if (sequence != null)
		{
			// The path is SequenceData/ plus the sequence's GameObject name plus StoredData, under
			// a Resources folder; if no such asset loads, _data stays null.
			TextAsset source = (TextAsset)Resources.Load("SequenceData/" + sequence.name + "StoredData");
			if (source != null)
			{
				_data = source.ToString();
			}
		}
	}

}
