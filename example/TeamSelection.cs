// The team-selection menu's contents (part of Unity's MainMenu scene): controller images with their lines,
// red and blue character slots, and the hold-to-confirm back button.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MenuType = UI_Mainmenu.MenuType;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Fills an already created UI_SelectTeamMenu: four controller images, two hidden slots per
        /// team and a back button. The glyph action is UIHorizontal, the action that moves between
        /// the teams.
        /// </summary>
        private static void BuildTeamSelection(UI_SelectTeamMenu menu)
        {
            menu.TeamColorRed = TeamColorRed;
            menu.TeamColorBlue = TeamColorBlue;
            menu.ControllerGlyphAction = "UIHorizontal";
            // The images stack downward 60 apart: y is 90, 30, -30 and -90 for indices 0 to 3.
            menu.ControllerImages = Enumerable.Range(0, 4).Select(i => ControllerImage(menu.transform, i)).ToArray();
            // Red0 and Red1 sit at x -250 with y 60 and -60; the blue slots mirror them at x 250.
            menu.CharacterSlotsRed = Enumerable.Range(0, 2).Select(i => CharacterSlot(menu.transform, "Red" + i, new Vector3(-250f, 60f - 120f * i, 0f))).ToArray();
            menu.CharacterSlotsBlue = Enumerable.Range(0, 2).Select(i => CharacterSlot(menu.transform, "Blue" + i, new Vector3(250f, 60f - 120f * i, 0f))).ToArray();

            // The back button is given MenuType.LocalMenu and must be held for one second, with a
            // Fill child image to show the progress.
            var back = Back(menu.transform, MenuType.LocalMenu);
            back.transform.localPosition = new Vector3(0f, -200f, 0f);
            back.DelayEnabled = true;
            back.DelayLengthSeconds = 1f;
            back.DelayFillImage = Ui("Fill", back.transform).gameObject.AddComponent<Image>();
        }

        private static UI_ControllerImage ControllerImage(Transform menu, int index)
        {
            var image = Ui("ControllerImage" + index, menu);
            image.localPosition = new Vector3(0f, 90f - 60f * index, 0f);
            var controllerImage = image.gameObject.AddComponent<UI_ControllerImage>();
            controllerImage.ControllerImage = image.gameObject.AddComponent<Image>();
            controllerImage.ArrowLeft = Ui("ArrowLeft", image).gameObject.AddComponent<Image>();
            controllerImage.ArrowRight = Ui("ArrowRight", image).gameObject.AddComponent<Image>();
            // The path gets three LineRenderers, each on its own child under Path.
            var path = controllerImage.Path = Ui("Path", image).gameObject.AddComponent<UI_Path>();
            path.LineRenderer = Ui("Line1", path.transform).gameObject.AddComponent<LineRenderer>();
            path.LineRenderer2 = Ui("Line2", path.transform).gameObject.AddComponent<LineRenderer>();
            path.LineRenderer3 = Ui("Line3", path.transform).gameObject.AddComponent<LineRenderer>();
            return controllerImage;
        }

        // A hidden slot (the menu shows it when a player takes it) whose buttons call its methods, as the scene wires them.
        private static UI_CharacterSlot CharacterSlot(Transform menu, string name, Vector3 position)
        {
            var transform = Ui(name, menu);
            transform.localPosition = position;
            // Deactivated before its parts are added, so the whole slot stays hidden until the
            // menu activates it.
            transform.gameObject.SetActive(false);
            transform.gameObject.AddComponent<Image>();
            var slot = transform.gameObject.AddComponent<UI_CharacterSlot>();
            slot.SlotBGRed = Placeholders.Sprite("SlotBGRed");
            slot.SlotBGBlue = Placeholders.Sprite("SlotBGBlue");
            slot.HatImage = Ui("Hat", transform).gameObject.AddComponent<Image>();
            // Hat 0 is no hat.
            slot.HatSprites = Enumerable.Range(0, 8).Select(i => i == 0 ? null : Placeholders.Sprite("Hat" + i)).ToArray();
            slot.SelectHatText = Ui("SelectHat", transform).gameObject.AddComponent<Text>();
            // The action names are ones that ProjectSettings registers. The arrows sit 35 to
            // either side and Ready sits lower right, each calling the slot's matching
            // parameterless method.
            slot.ArrowLeftButton = GlyphButton(transform, "ArrowLeft", "UILeft", new Vector3(-35f, 0f, 0f), slot.ArrowLeft);
            slot.ArrowRightButton = GlyphButton(transform, "ArrowRight", "UIRight", new Vector3(35f, 0f, 0f), slot.ArrowRight);
            slot.ReadyButton = GlyphButton(transform, "Ready", "UISubmit", new Vector3(38f, -40f, 0f), slot.Ready);

            slot.ReadyMessage = Ui("ReadyMessage", transform).gameObject;
            slot.ReadyMessage.AddComponent<ReadyMessage>();
            // The ready message's entry clip cheers as it appears.
            BindClip(slot.ReadyMessage.AddComponent<Animator>(), null, "ReadyMessage_Appear", nameof(ReadyMessage.PlaySound));
            // Hidden again after its ReadyMessage component and Animator are attached, so it only
            // appears when shown.
            slot.ReadyMessage.SetActive(false);

            var character = Ui("Character", transform).gameObject;
            // The human_0 placeholder is the Image that ReskinAnimation shares its object with.
            character.AddComponent<Image>().sprite = Placeholders.Sprite("human_0");
            slot.ReskinAnimation = character.AddComponent<ReskinAnimation>();
            return slot;
        }

        /// <summary>
        /// Builds one clickable glyph: a Button that calls onClick, an Image on the same object for
        /// the glyph, and a Key text child, with ButtonGlyphInitializer told which input action the
        /// glyph is for.
        /// </summary>
        private static Button GlyphButton(Transform slot, string name, string action, Vector3 position, UnityAction onClick)
        {
            var transform = Ui(name, slot);
            transform.localPosition = position;
            var button = transform.gameObject.AddComponent<Button>();
            button.onClick.AddListener(onClick);
            var glyph = transform.gameObject.AddComponent<ButtonGlyphInitializer>();
            glyph.ActionName = action;
            glyph.GlyphImage = transform.gameObject.AddComponent<Image>();
            glyph.KeyText = Ui("Key", transform).gameObject.AddComponent<Text>();
            return button;
        }
    }
}
