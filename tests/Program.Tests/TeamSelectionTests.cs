/*
 * Drives the team selection menu with key presses and with a joystick simulated through Rewired's
 * host calls, then checks which character slots are shown, the controller images and lines, hat
 * choice, ready states and the player slots written into the match settings. The first test
 * readies both keyboard players on opposite teams; the second fills the red team with a pad and a
 * keyboard player, checks hat limits and the lock while ready, and removes the pad.
 */
using System.Linq;
using Example;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using MenuType = UI_Mainmenu.MenuType;
using PlayerTeam = UI_SelectTeamMenu.PlayerTeam;

namespace Program.Tests
{
    /// <summary>
    /// Player 0 moves with A/D, picks hats with Q/E, readies with Space and cancels with Backspace; player 1 uses
    /// the arrows, U/I, Return and M.
    /// </summary>
    public class TeamSelectionTests : MenuTest
    {
        /// <summary>
        /// Looked up again on each access, so every read sees the current menu object.
        /// </summary>
        private static UI_SelectTeamMenu Menu => Find<UI_SelectTeamMenu>("SelectTeamMenu");

        /// <summary>
        /// Slots become (team, Rewired player id, hat index) tuples so a whole result can be
        /// compared in one assertion.
        /// </summary>
        private static (PlayerTeam, int, int)[] Slots =>
            SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.PlayerSlots
                .Select(s => (s.PlayerTeam, s.RewiredPlayerId, s.SelectedHatIndex)).ToArray();

        [Fact]
        public void BothKeyboardPlayersJoinPickHatsReadyUpAndTheArenaMenuOpens()
        {
            StartMenu();
            Press(KeyCode.Space);
            Press(KeyCode.Space);
            Assert.Equal(new[] { MenuType.SelectTeamMenu }, Shown);
            var images = Menu.ControllerImages;
            // Only the first two of the four controller images, one per keyboard player, are on.
            Assert.Equal(new[] { true, true, false, false }, images.Select(i => i.ControllerImage.enabled));
            Assert.Equal("Keyboard_UIHorizontal", images[1].ControllerImage.sprite.name);

            // A takes player 0 to red and RightArrow takes player 1 to blue, each filling the
            // first slot of its team.
            Press(KeyCode.A);
            Press(KeyCode.RightArrow);
            var red = Menu.CharacterSlotsRed[0];
            var blue = Menu.CharacterSlotsBlue[0];
            Assert.True(red.gameObject.activeSelf && blue.gameObject.activeSelf && !Menu.CharacterSlotsRed[1].gameObject.activeSelf);
            Assert.Equal((Menu.TeamColorRed, 1f), (images[0].ControllerImage.color, red.transform.localScale.y));
            Assert.Equal((2, Menu.TeamColorBlue), (images[1].Path.LineRenderer3.positionCount, images[1].Path.LineRenderer3.startColor));
            Assert.Equal(("Q", "U"), (Key(red.ArrowLeftButton), Key(blue.ArrowLeftButton)));
            // On Halloween the skin sprite names gain "_skeleton" before the frame suffix.
            var halloween = SingletonBehaviour<HolidayEventManager>.Instance.IsHalloween() ? "_skeleton" : "";
            Assert.Equal("human1" + halloween + "_0", red.ReskinAnimation.GetComponent<Image>().sprite.name);
            Assert.Equal("human2" + halloween + "_0", blue.ReskinAnimation.GetComponent<Image>().sprite.name);

            Press(KeyCode.E);
            Press(KeyCode.E);
            Press(KeyCode.I);
            Assert.Equal(("Hat2", false), (red.HatImage.sprite.name, red.SelectHatText.gameObject.activeSelf));

            // No advance while a player on a team is not ready.
            Press(KeyCode.Space);
            Assert.True(red.IsReady() && red.ReadyMessage.activeSelf);
            // Readying red starts one cheer sound.
            Assert.Equal(1, Playing("Cheer"));
            Assert.Equal(new[] { MenuType.SelectTeamMenu }, Shown);
            Press(KeyCode.Return);
            // Return readies player 1, and with every player on a team ready the arena menu
            // replaces this one.
            Assert.Equal(new[] { MenuType.SelectArenaMenu }, Shown);
            Assert.Equal(new[] { (PlayerTeam.TeamRed, 0, 2), (PlayerTeam.TeamBlue, 1, 1) }, Slots);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void HatsClampAndLockWhileReadyAndADisconnectedPlayerLeavesItsSlot()
        {
            // Adds a third Rewired player, id 2, for the pad to belong to.
            ReInput.HostAddPlayer(2, "Player2", false);
            StartMenu();
            Open(MenuType.SelectTeamMenu);
            ReInput.HostConnectJoystick(1, "Pad", Scenes.GamepadGuid, 2, (0, 8, true));
            Steps(1);
            var pad = Menu.ControllerImages[2];
            Assert.True(pad.ControllerImage.enabled);
            Assert.Equal("Gamepad_UIHorizontal", pad.ControllerImage.sprite.name);

            // The pad's stick takes the first red slot, player 0 the second; player 1 stays out of the full team.
            ReInput.HostSetJoystickElement(1, 0, -1f);
            Steps(1);
            // The axis is held for one step and then released, so the stick makes a single move.
            ReInput.HostSetJoystickElement(1, 0, 0f);
            Press(KeyCode.A);
            Press(KeyCode.LeftArrow);
            var red = Menu.CharacterSlotsRed;
            Assert.True(red[0].gameObject.activeSelf && red[1].gameObject.activeSelf);
            // Player 1's LeftArrow finds red's two slots taken, so its image stays white instead
            // of taking a team color.
            Assert.Equal(Color.white, Menu.ControllerImages[1].ControllerImage.color);

            Press(KeyCode.Q);
            // Q below the first hat gives no sprite, so index 0 is no hat.
            Assert.Null(red[1].GetSelectedHatSprite());
            for (var i = 0; i < 9; i++)
            {
                Press(KeyCode.E);
            }

            // Nine E presses from 0 stop at Hat7, so the index clamps at 7.
            Assert.Equal("Hat7", red[1].GetSelectedHatSprite().name);
            Press(KeyCode.Space);
            Press(KeyCode.Q);
            Press(KeyCode.D);
            // While ready, Q does not change the hat and D does not move the player.
            Assert.Equal("Hat7", red[1].GetSelectedHatSprite().name);
            Press(KeyCode.Backspace);
            Press(KeyCode.Q);
            // Backspace cancels ready, after which Q lowers the hat to Hat6.
            Assert.Equal("Hat6", red[1].GetSelectedHatSprite().name);

            ReInput.HostDisconnectJoystick(1);
            Steps(5);
            // Five steps after the disconnect, the pad's red slot, its controller image and its
            // line are all off.
            Assert.False(red[0].gameObject.activeSelf || pad.ControllerImage.enabled || pad.Path.LineRenderer2.enabled);

            // The one player left on a team readies, and the match gets only that slot.
            Press(KeyCode.Space);
            Assert.Equal(new[] { MenuType.SelectArenaMenu }, Shown);
            Assert.Equal(new[] { (PlayerTeam.TeamRed, 0, 6) }, Slots);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>
        /// Reads the key glyph text shown on a button.
        /// </summary>
        private static string Key(Button button) => button.GetComponent<ButtonGlyphInitializer>().KeyText.text;
    }
}
