/*
 * Instantiates every asset under the Resources folder CinematicSequences when the component
 * starts. Any asset whose name already matches a scene object is skipped, and each copy is renamed
 * after its source so later Find calls match it.
 */
using UnityEngine;

public class LoadSequences : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{				
		UnityEngine.Object[] sequences;
		sequences = Resources.LoadAll("CinematicSequences");
		
		foreach(UnityEngine.Object sequence in sequences)
		{		
			if(GameObject.Find(sequence.name) == null)
			{
				UnityEngine.Object copy = Instantiate(sequence);
				copy.name = sequence.name;
			}
		}
	}
	
	void LoadSeq () 
	{				
		UnityEngine.Object[] sequences;
		sequences = Resources.LoadAll("CinematicSequences");
		
		foreach(UnityEngine.Object sequence in sequences)
		{		
			if(GameObject.Find(sequence.name) == null)
			{
				UnityEngine.Object copy = Instantiate(sequence);
				copy.name = sequence.name;
			}
		}
	}
}
