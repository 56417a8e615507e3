/*
 * Opens a character's show room from the character window and checks what it shows, how it goes
 * back, renaming, its action button and its AR button. Open starts the menus on PlayWnd, creates
 * and shows the character window on MainScreen, then presses the View button of the row for id, so
 * each test reaches the room the way a player does. While the room is open the character window is
 * gone and PlayWnd is hidden; Return restores both.
 */
using UnityEngine;
using Xunit;

public class ShowRoomTests
{
    /// <summary>The menus with PlayWnd behind, the character window, then a character's show room.</summary>
    internal static ShowRoom Open(uint id)
    {
        CharacterTests.Prefabs();
        ShowRoom room = World.Window<ShowRoom>("ResGUI/SelectCharacterWnd/ShowRoom");
        // Fill would leave TitleResources as an empty array and creates no material, so both are
        // set before the room opens.
        room.TitleResources = new Sprite[4];
        room.ShareTexture.material = new Material((Shader)null);
        Menus.Start(GameMainObj.Mode.PlayWnd);
        SelectCharacterWnd.Create(MainScreen.g_Self.transform, "ResGUI/SelectCharacterWnd/SelectCharacterWnd").ObjShow(true);
        // The run comes before the click so that the character window's rows, looked up by
        // CharacterTests.Row, exist.
        EngineLoop.Run(0.5f);
        World.Click(CharacterTests.Row(id).ViewBtn);
        EngineLoop.Run(1.5f);
        return ShowRoom.g_Self;
    }

    [Fact]
    public void ViewShowsTheCharacterAndReturnGoesBack()
    {
        World.Fresh();
        ShowRoom room = Open(1);
        Assert.Null(SelectCharacterWnd.g_Self);
        Assert.False(PlayWnd.g_Self.gameObject.activeSelf);
        // Character 1 is Puppy; its model is placed under BodyTransform with an Animator.
        Assert.Equal("Puppy", room.CharacterName.text);
        Assert.NotNull(room.BodyTransform.GetComponentInChildren<Animator>());

        World.Click(room.ReturnBtn);
        EngineLoop.Run(1.5f);
        Assert.Null(ShowRoom.g_Self);
        Assert.NotNull(SelectCharacterWnd.g_Self);
        Assert.True(PlayWnd.g_Self.gameObject.activeSelf);
    }

    [Fact]
    public void RenameKeepsANameActPlaysTheNextArWaitsForAGyroscope()
    {
        World.Fresh();
        ShowRoom room = Open(1);
        // A rename takes effect through onEndEdit; the empty name that follows is ignored, so both
        // the label and the saved CharacterCol entry keep Momo.
        room.InputField.text = "Momo";
        room.InputField.onEndEdit.Invoke("Momo");
        room.InputField.text = "";
        room.InputField.onEndEdit.Invoke("");
        Assert.Equal("Momo", room.CharacterName.text);
        Assert.Equal("Momo", World.Saved().CharacterCol.Col[1].CharacterName);

        Animator model = room.BodyTransform.GetComponentInChildren<Animator>();
        // Each press of ActionShow sets the Animator's animation integer to the next value: 2,
        // then 3.
        World.Click(room.ActionShow);
        Assert.Equal(2, model.GetInteger("animation"));
        World.Click(room.ActionShow);
        Assert.Equal(3, model.GetInteger("animation"));

        // Without a gyroscope AR does not start: the normal view stays shown and the AR objects
        // stay hidden.
        World.Click(room.ARBtn);
        Assert.True(room.NormalObj.activeSelf);
        Assert.False(room.ARObj.activeSelf);
    }
}
