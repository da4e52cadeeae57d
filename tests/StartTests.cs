/*
 * Checks that after the registered first scene is loaded by name and Frames(30) runs, the logic
 * manager's interface manager has each listed part set and a "New Game" text is found.
 */
using Melnoro.LogicManager;
using Melnoro.Ui.Rue;
using UnityEngine;
using Xunit;

public class StartTests : GameRun
{
	[Fact]
	public void TheFirstSceneRunsTheStartDiagramAndShowsTheMainMenu()
	{
		FirstScene.Register();
		Engine.LoadFirstScene(FirstScene.Name);
		Frames(30);

		// The explicit cast throws if the interface manager is some other type, but a null passes
		// through it unchanged, which is why the next assertion is needed.
		var manager = (IRueInterfaceManager)LogicManager.InterfaceManager;
		Assert.NotNull(manager);
		Assert.NotNull(manager.MainMenu);
		Assert.NotNull(manager.MenuBar);
		Assert.NotNull(manager.CursorManager);
		Assert.NotNull(manager.Caption);
		Assert.NotNull(manager.InventoryWindow);
		Assert.NotNull(manager.TopicWindow);
		Assert.NotNull(manager.ScreenFader);
		Assert.NotNull(manager.CustomSaveElements);
		Assert.NotNull(manager.ActionWheel);
		Assert.NotNull(manager.CognitionBar);
		Assert.NotNull(manager.Cellphone);
		Assert.NotNull(manager.BonusContent);
		Assert.NotNull(manager.BonusVideo);
		Assert.NotNull(manager.Fitter);
		Assert.NotNull(TextScreen.Find("New Game"));
	}
}
