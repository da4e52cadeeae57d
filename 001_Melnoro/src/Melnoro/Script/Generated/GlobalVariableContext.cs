/*
 * Declares every global script variable in the constructor, each with a type and a starting value:
 * strings start null, bools false and ints 0. The third argument to Declare is false only for
 * TextArgument and the EventArg strings, and true for every other variable, so that flag is what
 * separates them.
 */
namespace Melnoro.Script.Generated
{
	/// <summary>
	/// The game's global script variables (PosScript.GlobalContext), in the form the script
	/// compiler gives them: the names the code reads. The EventArg and TextArgument strings only
	/// pass arguments to sequence events, so they are not kept.
	/// </summary>
	public class GlobalVariableContext : Context
	{
		public GlobalVariableContext()
		{
			Declare<string>("Current Inventory Item Name", null, true);
			Declare<string>("CurrentScene", null, true);
			Declare<string>("PreviousScene", null, true);
			Declare<string>("PreviousCamera", null, true);
			Declare<string>("AutoWalkMarker", null, true);
			Declare<string>("FlirtLevelString", null, true);
			Declare<string>("FlirtLevelPreviousString", null, true);
			Declare<string>("Friend_Current", null, true);
			Declare<string>("TextArgument", null, false);
			// Declares seventeen variables, EventArg1 through EventArg17, with no zero padding
			// (EventArg9, then EventArg10).
			for (int i = 1; i <= 17; i++)
			{
				Declare<string>("EventArg" + i, null, false);
			}

			Declare<bool>("ColorChangeGradual", false, true);
			Declare<bool>("Unlocked_Post_Cognition", false, true);
			Declare<bool>("Unlocked_Pre_Cognition", false, true);
			Declare<bool>("Unlocked_Projection", false, true);
			Declare<bool>("Unlocked_Regression", false, true);
			Declare<bool>("Unlocked_Synergy", false, true);
			Declare<bool>("Unlocked_Memories", false, true);
			Declare<bool>("Global_PlayerIsCordelia", false, true);
			Declare<bool>("Global_DirectCharacterSwitch", false, true);
			Declare<bool>("Friend_Hide", false, true);
			Declare<bool>("InCloseup", false, true);
			Declare<bool>("InCloseup_InventoryItems", false, true);
			Declare<bool>("DCInCloseup", false, true);
			Declare<bool>("HideDCParticles", false, true);
			Declare<bool>("MimeReadyToFollowGabe", false, true);
			Declare<bool>("WMQ_IsBonusQuestion", false, true);

			// Declares the six Gadget slots one by one under ordinal names (GadgetFirst to
			// GadgetSixth), each starting at 0.
			Declare<int>("GadgetFirst", 0, true);
			Declare<int>("GadgetSecond", 0, true);
			Declare<int>("GadgetThird", 0, true);
			Declare<int>("GadgetFourth", 0, true);
			Declare<int>("GadgetFifth", 0, true);
			Declare<int>("GadgetSixth", 0, true);
			// Declares HangmanButton1 through HangmanButton6. They are ints starting at 0, kept
			// like the other ints.
			for (int i = 1; i <= 6; i++)
			{
				Declare<int>("HangmanButton" + i, 0, true);
			}
			Declare<int>("HangmanGame_ButtonFacing", 0, true);
		}
	}
}
