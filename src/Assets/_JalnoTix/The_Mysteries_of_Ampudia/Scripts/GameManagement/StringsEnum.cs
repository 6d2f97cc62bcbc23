/*
 * Gives each game string resource a fixed integer ID, grouped by kind into separate ranges: menu
 * text from 1, creature names from 1000, item names from 10000, item descriptions from 15000, room
 * commentaries from 20000, blocNotes texts from 40000, button labels from 50000 and save messages
 * from 70000. Every value is written out, so adding or reordering members never changes an
 * existing ID. The gaps between ranges leave room for new entries of one kind without renumbering
 * the next group.
 */
using System;
using UnityEngine;

/// <summary>
/// Enum mapping the IDs of the game's string resources (languagified strings) to corresponding names.
/// </summary>
public enum StringsEnum
{
    /// <summary>
    /// Zero is reserved for None, so a field of this type left at its default maps to no string.
    /// </summary>
    None = 0,

    // Menu
    newGameButton = 1,
    optionsButton = 2,
    creditsButton = 3,
    backButton = 4,
    backToGameButton = 5,
    exitMainMenuButton = 6,
    exitGameButton = 7,
    cancelButton = 8,
    musicOnText = 9,
    musicOffText = 10,
    soundsOnText = 11,
    soundsOffText = 12,
    continueButton = 13,
    saveButton = 14,
    commentaryDefault = 15,
    menuCommentary = 16,
    considerationsCommentary = 17,
    examineItemsCommentary = 18,
    creditsText = 19,
    walkthroughText = 20,
	
    // Creature Names:
    Events = 1000,
    /// <summary>
    /// Creature names run from 1000 to 1018 in steps of one, and the Events entry above takes the
    /// first value of the range, 1000.
    /// </summary>
    MrGilbert = 1001,
    Daphne = 1002,
    LoraUnknown = 1003,
    Lora = 1004,
    LBB = 1005,
    Molestia = 1006,
    Hyevni = 1007,
    DocMiphidas = 1008,
    MobbettCrossUnknown = 1009,
    MobbettCross = 1010,
    DrunkYuppies = 1011,
    Trixel = 1012,
    DwyllUnknown = 1013,
    Dwyll = 1014,
    Hellteeth = 1015,
    MoraxUnknown = 1016,
    Morax = 1017,
    Manzaran = 1018,
    // Items Names:    
    BlocNotes = 10000,
    /// <summary>
    /// Item names run from 10000 to 10021, one per item.
    /// </summary>
    DaphnePicture = 10001,
    MagnifyingGlass = 10002,
    PaperKnife = 10003,
    FangShard = 10004,
    Peanuts = 10005,
    EmptyVial = 10006,
    OldBattery = 10007,
    AcidVial = 10008,
    Money = 10009,
    MysteriousNecklace = 10010,
    GreenKey = 10011,
    TissueSample = 10012,
    UsedSyringe = 10013,
    BloodFilledSyringe = 10014,
    BoneKnife = 10015,
    UnexplodedBullet = 10016,
    PowerfulNarcotic = 10017,
    NarcoticPeanuts = 10018,
    WhiskyBottle = 10019,
    AdvancePayment = 10020,
    OfficeKeys = 10021,
	
    // Items Descriptions:    
    BlocNotesDescription = 15000,
    /// <summary>
    /// Each description's ID is its item name's ID plus 5000, e.g. FangShard 10004 gives
    /// FangShardDescription 15004, so a new item needs matching entries in both lists.
    /// </summary>
    DaphnePictureDescription = 15001,
    MagnifyingGlassDescription = 15002,
    PaperKnifeDescription = 15003,
    FangShardDescription = 15004,
    PeanutsDescription = 15005,
    EmptyVialDescription = 15006,
    OldBatteryDescription = 15007,
    AcidVialDescription = 15008,
    MoneyDescription = 15009,
    MysteriousNecklaceDescription = 15010,
    GreenKeyDescription = 15011,
    TissueSampleDescription = 15012,
    UsedSyringeDescription = 15013,
    BloodFilledSyringeDescription = 15014,
    BoneKnifeDescription = 15015,
    UnexplodedBulletDescription = 15016,
    PowerfulNarcoticDescription = 15017,
    NarcoticPeanutsDescription = 15018,
    WhiskyBottleDescription = 15019,
    AdvancePaymentDescription = 15020,
    OfficeKeysDescription = 15021,
	
    // Commentaries:    
    roomAcommentary = 20000, roomBcommentary = 20001, roomCcommentary = 20002,
    roomDcommentary = 20003, roomEcommentary = 20004, roomFcommentary = 20005,
    roomGcommentary = 20006, roomHcommentary = 20007, roomIcommentary = 20008,
    roomLcommentary = 20009, roomMcommentary = 20010, roomNcommentary = 20011,
    roomOcommentary = 20012,
    /// <summary>
    /// The two blocNotes entries have their own range, 40000 and 40001, apart from the room
    /// commentaries.
    /// </summary>
    blocNotesEmptyInfo = 40000,
    blocNotesSpaces = 40001,
    // Buttons Names:
    roomButtonBack = 50000,
    roomButtonBackCommentary = 50001,
	
    /// <summary>
    /// Room button IDs run without gaps from 50000 to 50068, grouped by room letter; the number in
    /// a name does not follow the ID, e.g. roomAbutton11 is 50002 and roomAbutton2 is 50003.
    /// </summary>
    roomAbutton11 = 50002, roomAbutton2 = 50003,
    roomAbutton3 = 50004, roomAbutton4 = 50005,
    roomAbutton5 = 50006, roomAbutton111 = 50007,
    roomAbutton112 = 50008, roomAbutton113 = 50009,
    roomAbutton114 = 50010, roomAbutton115 = 50011,
	
    roomBbutton1 = 50012, roomBbutton2 = 50013,
    roomBbutton3 = 50014, roomBbutton4 = 50015,
    roomBbutton5 = 50016, roomBbutton6 = 50017,
	
    roomCbutton2 = 50018, roomCbutton3 = 50019,
    roomCbutton4 = 50020, roomCbutton5 = 50021,
    roomCbutton6 = 50022,
	
    roomDbutton2 = 50023, roomDbutton3 = 50024,
	
    roomEbutton2 = 50025, roomEbutton3 = 50026,
    roomEbutton4 = 50027, roomEbutton5 = 50028,
    roomEbutton6 = 50029, roomEbutton7 = 50030,
    roomEbutton8 = 50031,
	
    roomFbutton2 = 50032, roomFbutton3 = 50033,
    roomFbutton4 = 50034,
	
    roomGbutton2 = 50035, roomGbutton11 = 50036,
    roomGbutton12 = 50037, roomGbutton13 = 50038,
	
    roomHbutton2 = 50039, roomHbutton3 = 50040,
    roomHbutton4 = 50041, roomHbutton11 = 50042,
	
    roomIbutton2 = 50043, roomIbutton3 = 50044,
    roomIbutton4 = 50045, roomIbutton5 = 50046,
    roomIbutton6 = 50047, roomIbutton7 = 50048,
    roomIbutton8 = 50049, roomIbutton11 = 50050,
	
    roomLbutton2 = 50051, roomLbutton3 = 50052,
    roomLbutton4 = 50053, roomLbutton11 = 50054,
    roomLbutton21 = 50055,
	
    roomMbutton2 = 50056, roomMbutton3 = 50057,
    roomMbutton4 = 50058, roomMbutton5 = 50059,
    roomMbutton6 = 50060,

    roomNbutton2 = 50061, roomNbutton11 = 50062,
    roomNbutton111 = 50063, roomNbutton112 = 50064,
    roomNbutton113 = 50065,
	
    roomObutton2 = 50066, roomObutton3 = 50067,
    roomObutton21 = 50068,
	
    //Save:
    GameSaved = 70000,
    /// <summary>
    /// Save-related messages take 70000 to 70002, starting with GameSaved above.
    /// </summary>
    AntiHackMessage = 70001,
    AntiHackMessageFgl = 70002
}
