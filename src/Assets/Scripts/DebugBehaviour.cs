/*
 * Applies debug overrides from this component's public fields when the scene starts. Once
 * EpisodeManager reports setup is ready and debugMode is on, it pushes the music, sound and
 * load-game flags into EpisodeManager. It then writes the event arrays into EventManager's status
 * list and inserts the chosen inventory items and notebook notes. Each event array has a letter
 * prefix, and array position i maps to the Events member named with that prefix plus i. The
 * overrides run at most once per component instance, guarded by firstEnable.
 */
using UnityEngine;
using System;

public class DebugBehaviour : MonoBehaviour {

	/// <summary>
	/// Master switch: when false, Start applies none of the other fields, though it still clears
	/// firstEnable once setup is ready.
	/// </summary>
	public bool debugMode = false;
	public bool enableMusic = false;
	public bool enableSound = false;
	public bool loadGame = false;

	/// <summary>
	/// Element i sets the Events member named INV followed by i, so invEvents[2] writes INV2. False
	/// elements write false rather than being skipped. The other arrays work the same way with
	/// their own letter prefix.
	/// </summary>
	public bool[] invEvents;
	public bool[] aEvents;
	public bool[] bEvents;
	public bool[] cEvents;
	public bool[] dEvents;
	public bool[] eEvents;
	public bool[] fEvents;
	public bool[] gEvents;
	public bool[] hEvents;
	public bool[] iEvents;
	public bool[] lEvents;
	public bool[] mEvents;
	public bool[] nEvents;
	public bool[] oEvents;
	public bool[] pEvents;
	public bool[] qEvents;

	/// <summary>
	/// Each insert flag adds one inventory item, with its name string, description string and icon
	/// resource, when debug mode runs.
	/// </summary>
	public bool insertBlocNotes = false;
	public bool insertDaphnePicture = false;
	public bool insertMagnifyngGlass = false;
	public bool insertBoneKnife = false;
	public bool insertPaperKnife = false;
	public bool insertEmptyVial = false;
	public bool insertFangShard = false;
	public bool insertPeanuts = false;
	public bool insertBullet = false;
	public bool insertGreenKey = false;
	public bool insertTissueSample = false;
	public bool insertNecklace = false;

	/// <summary>
	/// Adds note 1 under the Daphne entry when debug mode runs.
	/// </summary>
	public bool insertDaphneNote1 = false;

	/// <summary>
	/// Cleared after the first pass made while EpisodeManager.SetupReady is true, so this instance
	/// never applies the overrides twice.
	/// </summary>
	private bool firstEnable = true;

	// Use this for initialization
	void Start () {
		// Both conditions must hold; if setup is not ready, this call does nothing and firstEnable
		// stays true.
		if(EpisodeManager.SetupReady && firstEnable) {
			if(debugMode) {
				EpisodeManager.MusicEnabled = enableMusic;
				EpisodeManager.SoundEnabled = enableSound;
				EpisodeManager.LoadGame = loadGame;
				EventsActivation();
				InsertItems();
				InsertNotes();
			}
			firstEnable = false;
		}
	}

	/// <summary>
	/// Items are inserted in field order, one InventoryManager.InsertItem call per true flag; this
	/// method does no duplicate check of its own.
	/// </summary>
	void InsertItems() {
		if(insertBlocNotes) {
			InventoryManager.InsertItem(StringsEnum.BlocNotes, StringsEnum.BlocNotesDescription, ResourcesEnum.BlocNotes);
		}
		if(insertDaphnePicture) {
			InventoryManager.InsertItem(StringsEnum.DaphnePicture, StringsEnum.DaphnePictureDescription, ResourcesEnum.DaphnePicture);
		}
		if(insertMagnifyngGlass) {
			InventoryManager.InsertItem(StringsEnum.MagnifyingGlass, StringsEnum.MagnifyingGlassDescription, ResourcesEnum.MagnifyingGlass);
		}
		if(insertBoneKnife) {
			InventoryManager.InsertItem(StringsEnum.BoneKnife, StringsEnum.BoneKnifeDescription, ResourcesEnum.BoneKnife);
		}
		if(insertPaperKnife) {
			InventoryManager.InsertItem(StringsEnum.PaperKnife, StringsEnum.PaperKnifeDescription, ResourcesEnum.PaperKnife);
		}
		if(insertEmptyVial) {
			InventoryManager.InsertItem(StringsEnum.EmptyVial, StringsEnum.EmptyVialDescription, ResourcesEnum.EmptyVial);
		}
		if(insertFangShard) {
			InventoryManager.InsertItem(StringsEnum.FangShard, StringsEnum.FangShardDescription, ResourcesEnum.FangShard);
		}
		if(insertPeanuts) {
			InventoryManager.InsertItem(StringsEnum.Peanuts, StringsEnum.PeanutsDescription, ResourcesEnum.Peanuts);
		}
		if(insertBullet) {
			InventoryManager.InsertItem(StringsEnum.UnexplodedBullet, StringsEnum.UnexplodedBulletDescription, ResourcesEnum.UnexplodedBullet);
		}
		if(insertGreenKey) {
			InventoryManager.InsertItem(StringsEnum.GreenKey, StringsEnum.GreenKeyDescription, ResourcesEnum.GreenKey);
		}
		if(insertTissueSample) {
			InventoryManager.InsertItem(StringsEnum.TissueSample, StringsEnum.TissueSampleDescription, ResourcesEnum.TissueSample);
		}
		if(insertNecklace) {
			InventoryManager.InsertItem(StringsEnum.MysteriousNecklace, StringsEnum.MysteriousNecklaceDescription, ResourcesEnum.MysteriousNecklace);
		}
	}

	void InsertNotes() {
		if(insertDaphneNote1) {
			BlocNotesManager.AddNote(StringsEnum.Daphne, 1);
		}
	}

	/// <summary>
	/// Null arrays are skipped and empty ones write nothing; events not covered by any array keep
	/// their current values.
	/// </summary>
	void EventsActivation() {
		// event INV
		if(invEvents != null) {
			for(int i = 0;i < invEvents.Length;i++) {
				// Enum.Parse turns the built name, such as INV0, into its Events value, whose int
				// indexes EventStatusList. A name not defined in Events makes Enum.Parse throw
				// ArgumentException, which leaves Start before items and notes are inserted.
				EventManager.EventStatusList[(int)Enum.Parse(typeof(Events), "INV" + i.ToString())] = invEvents[i];
			}
		}
		// Event A
		if(aEvents != null) {
			for(int i = 0;i < aEvents.Length;i++) {
				EventManager.EventStatusList[(int)Enum.Parse(typeof(Events), "A" + i.ToString())] = aEvents[i];
			}
		}
		// Event B
		if(bEvents != null) {
			for(int i = 0;i < bEvents.Length;i++) {
				EventManager.EventStatusList[(int)Enum.Parse(typeof(Events), "B" + i.ToString())] = bEvents[i];
			}
		}
		// Event C
		if(cEvents != null) {
			for(int i = 0;i < cEvents.Length;i++) {
				EventManager.EventStatusList[(int)Enum.Parse(typeof(Events), "C" + i.ToString())] = cEvents[i];
			}
		}
		// Event D
		if(dEvents != null) {
			for(int i = 0;i < dEvents.Length;i++) {
				EventManager.EventStatusList[(int)Enum.Parse(typeof(Events), "D" + i.ToString())] = dEvents[i];
			}
		}
		// Event E
		if(eEvents != null) {
			for(int i = 0;i < eEvents.Length;i++) {
				EventManager.EventStatusList[(int)Enum.Parse(typeof(Events), "E" + i.ToString())] = eEvents[i];
			}
		}
		// Event F
		if(fEvents != null) {
			for(int i = 0;i < fEvents.Length;i++) {
				EventManager.EventStatusList[(int)Enum.Parse(typeof(Events), "F" + i.ToString())] = fEvents[i];
			}
		}
		// Event G
		if(gEvents != null) {
			for(int i = 0;i < gEvents.Length;i++) {
				EventManager.EventStatusList[(int)Enum.Parse(typeof(Events), "G" + i.ToString())] = gEvents[i];
			}
		}
		// Event H
		if(hEvents != null) {
			for(int i = 0;i < hEvents.Length;i++) {
				EventManager.EventStatusList[(int)Enum.Parse(typeof(Events), "H" + i.ToString())] = hEvents[i];
			}
		}
		// Event I
		if(iEvents != null) {
			for(int i = 0;i < iEvents.Length;i++) {
				EventManager.EventStatusList[(int)Enum.Parse(typeof(Events), "I" + i.ToString())] = iEvents[i];
			}
		}
		// Event L
		if(lEvents != null) {
			for(int i = 0;i < lEvents.Length;i++) {
				EventManager.EventStatusList[(int)Enum.Parse(typeof(Events), "L" + i.ToString())] = lEvents[i];
			}
		}
		// Event M
		if(mEvents != null) {
			for(int i = 0;i < mEvents.Length;i++) {
				EventManager.EventStatusList[(int)Enum.Parse(typeof(Events), "M" + i.ToString())] = mEvents[i];
			}
		}
		// Event N
		if(nEvents != null) {
			for(int i = 0;i < nEvents.Length;i++) {
				EventManager.EventStatusList[(int)Enum.Parse(typeof(Events), "N" + i.ToString())] = nEvents[i];
			}
		}
		// Event O
		if(oEvents != null) {
			for(int i = 0;i < oEvents.Length;i++) {
				EventManager.EventStatusList[(int)Enum.Parse(typeof(Events), "O" + i.ToString())] = oEvents[i];
			}
		}
		// Event P
		if(pEvents != null) {
			for(int i = 0;i < pEvents.Length;i++) {
				EventManager.EventStatusList[(int)Enum.Parse(typeof(Events), "P" + i.ToString())] = pEvents[i];
			}
		}
		// Event Q
		if(qEvents != null) {
			for(int i = 0;i < qEvents.Length;i++) {
				EventManager.EventStatusList[(int)Enum.Parse(typeof(Events), "Q" + i.ToString())] = qEvents[i];
			}
		}
	}
}
