/*
 * Inspector-editable holder of a tag, a color and two string lists, with no behavior of its own.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Sample Games/Common/Note List")]
public class PosNoteList : MonoBehaviour
{
	public string NoteTag = "!";

	public Color NoteColor = Color.grey;

	public List<string> NoteTitles = new List<string>();

	public List<string> NoteDescriptions = new List<string>();
}
