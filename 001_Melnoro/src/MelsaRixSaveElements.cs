/*
 * Keeps one shared set of extra save fields and hands it to the save system through
 * ICustomSaveElements. MelsaRixSaveElementsObject carries the values and writes and reads each one
 * by key through PosXml. SetSaveElements swaps in a loaded object, or a fresh default one when
 * given null.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Melnoro.Gameplay;
using Melnoro.Utilities;
using UnityEngine;
using Object = UnityEngine.Object;

public class MelsaRixSaveElements : Melnoro.Ui.ICustomSaveElements
{
	private static MelsaRixSaveElements melsaRixSaveElements;
	public MelsaRixSaveElementsObject SaveElements;
	
	public MelsaRixSaveElements()
	{
		SaveElements = new MelsaRixSaveElementsObject();
	}

	public static MelsaRixSaveElements Create()
	{
		// The shared instance is created lazily on the first call.
		if (melsaRixSaveElements == null)
		{
			melsaRixSaveElements = new MelsaRixSaveElements();
		}
		return melsaRixSaveElements;
	}

	public IXmlSerializable GetDefaultSaveElements()
	{
		// Returns a new default object on each call, never the live one.
		return new MelsaRixSaveElementsObject();
	}

	public IXmlSerializable GetSaveElements()
	{
		// Returns the live object, so changes made through it go into the next save.
		return SaveElements;
	}

	public void SetSaveElements(IXmlSerializable saveElementsObject)
	{
		if (saveElementsObject == null)
		{
			SaveElements = new MelsaRixSaveElementsObject();
		}
		else
		{
			// A non-null argument of any other IXmlSerializable type throws InvalidCastException
			// here.
			SaveElements = (MelsaRixSaveElementsObject)saveElementsObject;
		}
	}
}

[Serializable]
public class MelsaRixSaveElementsObject : IXmlSerializable
{
	public int browserSearchCategoryIndex;
	public List<int> browserSearchIndices;
	public bool gotoLastSearchResults;
	public bool hintsEnabled;
	public bool mainInventoryTutorialShown;
	public bool lookInventoryTutorialShown;
	public bool handInventoryTutorialShown;
	public bool combineInventoryTutorialShown;
	public string selectedSong;
	public List<string> dossierPagesRead;
	public string hintGiver;
	
	public MelsaRixSaveElementsObject()
	{
		// The default category index is -1, and both lists start empty rather than null.
		browserSearchCategoryIndex = -1;
		browserSearchIndices = new List<int>();
		gotoLastSearchResults = false;
		hintsEnabled = false;
		mainInventoryTutorialShown = false;
		lookInventoryTutorialShown = false;
		handInventoryTutorialShown = false;
		combineInventoryTutorialShown = false;
		selectedSong = null;
		dossierPagesRead = new List<string>();
		hintGiver = "Dad";
	}

	public void Serialize(XmlElement e)
	{
		// Each key must match its key in Deserialize exactly; a renamed key leaves that field's
		// saved value unread.
		PosXml.WriteInt(e, "browserSearchCategoryIndex", browserSearchCategoryIndex);
		PosXml.WriteObject(e, "browserSearchIndices", browserSearchIndices);
		PosXml.WriteBool(e, "gotoLastSearchResults", gotoLastSearchResults);
		PosXml.WriteBool(e, "hintsEnabled", hintsEnabled);
		PosXml.WriteBool(e, "mainInventoryTutorialShown", mainInventoryTutorialShown);
		PosXml.WriteBool(e, "lookInventoryTutorialShown", lookInventoryTutorialShown);
		PosXml.WriteBool(e, "handInventoryTutorialShown", handInventoryTutorialShown);
		PosXml.WriteBool(e, "combineInventoryTutorialShown", combineInventoryTutorialShown);
		PosXml.WriteParameter(e, "selectedSong", selectedSong);
		PosXml.WriteObject(e, "dossierPagesRead", dossierPagesRead);
		PosXml.WriteParameter(e, "hintGiver", hintGiver);
	}

	public void Deserialize(XmlElement e)
	{
		// Each read passes the field's current value, which on a freshly constructed object is the
		// constructor default.
		browserSearchCategoryIndex = PosXml.ReadInt(e, "browserSearchCategoryIndex", browserSearchCategoryIndex);
		// The cast needs ReadObject to return a List<int>; any other type throws here.
		browserSearchIndices = (List<int>)PosXml.ReadObject(e, "browserSearchIndices", browserSearchIndices);
		gotoLastSearchResults = PosXml.ReadBool(e, "gotoLastSearchResults", gotoLastSearchResults);
		hintsEnabled = PosXml.ReadBool(e, "hintsEnabled", hintsEnabled);
		mainInventoryTutorialShown = PosXml.ReadBool(e, "mainInventoryTutorialShown", mainInventoryTutorialShown);
		lookInventoryTutorialShown = PosXml.ReadBool(e, "lookInventoryTutorialShown", lookInventoryTutorialShown);
		handInventoryTutorialShown = PosXml.ReadBool(e, "handInventoryTutorialShown", handInventoryTutorialShown);
		combineInventoryTutorialShown = PosXml.ReadBool(e, "combineInventoryTutorialShown", combineInventoryTutorialShown);
		selectedSong = PosXml.ReadParameter(e, "selectedSong", selectedSong);
		dossierPagesRead = (List<string>)PosXml.ReadObject(e, "dossierPagesRead", dossierPagesRead);
		hintGiver = PosXml.ReadParameter(e, "hintGiver", hintGiver);
	}
}
