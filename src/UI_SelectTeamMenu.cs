using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;

/// <summary>
/// The team-select screen. It holds the team colours and declares the team and player-slot types
/// that the match code uses; the slots are kept in MatchSettings.PlayerSlots.
/// </summary>
public class UI_SelectTeamMenu : UI_MenuParent
{
    /// <summary>
    /// Unknown means no team (or a tie). The names are shown with "Team" removed, and the numeric
    /// value is part of the sprite-sheet name.
    /// </summary>
    public enum PlayerTeam
    {
        Unknown,
        TeamRed,
        TeamBlue
    }

    /// <summary>
    /// One player's choice: team, Rewired player, hat, and the character slot that shows it.
    /// Initialized marks a slot already claimed by a spawner.
    /// </summary>
    public class PlayerSlot
    {
        public PlayerTeam PlayerTeam;
        public int RewiredPlayerId;
        public bool Initialized;
        public int SelectedHatIndex;
        public UI_CharacterSlot CharacterSlot;
    }

    public Color TeamColorRed;
    public Color TeamColorBlue;

    /// <summary>
    /// One image per player that can join, handed out in joining order. Red slots sit left of the
    /// images and blue slots right of them.
    /// </summary>
    public UI_ControllerImage[] ControllerImages;
    public UI_CharacterSlot[] CharacterSlotsRed;
    public UI_CharacterSlot[] CharacterSlotsBlue;
    /// <summary>
    /// The action whose glyph shows which controller a player holds.
    /// </summary>
    public string ControllerGlyphAction;

    private readonly List<PlayerSlot> playerSlots = new List<PlayerSlot>();
    private readonly Dictionary<PlayerSlot, UI_ControllerImage> controllerImages = new Dictionary<PlayerSlot, UI_ControllerImage>();

    /// <summary>
    /// Every visit starts with all active players out of the teams.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        playerSlots.Clear();
        controllerImages.Clear();
        foreach (var characterSlot in CharacterSlotsRed.Concat(CharacterSlotsBlue))
        {
            characterSlot.CancelReady();
            characterSlot.gameObject.SetActive(false);
        }

        foreach (var image in ControllerImages)
        {
            image.ActivateImages(false);
            image.Path.DrawLine(Vector3.zero, Vector3.zero, Color.white, false, null);
        }

        foreach (var player in SingletonBehaviour<PlayerControllerActivityManager>.Instance.ActivePlayers)
            AddPlayer(player);

        PlayerControllerActivityManager.PlayerActivatedEvent += AddPlayer;
        PlayerControllerActivityManager.PlayerDeactivatedEvent += RemovePlayer;
    }

    private void OnDisable()
    {
        PlayerControllerActivityManager.PlayerActivatedEvent -= AddPlayer;
        PlayerControllerActivityManager.PlayerDeactivatedEvent -= RemovePlayer;
    }

    /// <summary>
    /// The players' own slots take their input here, so no menu item is selected.
    /// </summary>
    protected override UI_MenuItem GetFirstMenuItem()
    {
        return null;
    }

    private void AddPlayer(Player player)
    {
        var image = ControllerImages.FirstOrDefault(i => !controllerImages.ContainsValue(i));
        if (image == null || playerSlots.Any(s => s.RewiredPlayerId == player.id))
            return;

        var playerSlot = new PlayerSlot { PlayerTeam = PlayerTeam.Unknown, RewiredPlayerId = player.id };
        playerSlots.Add(playerSlot);
        controllerImages[playerSlot] = image;
        image.ActivateImages(true);
        UpdateControllerImage(playerSlot, player);
    }

    private void RemovePlayer(Player player)
    {
        var playerSlot = playerSlots.FirstOrDefault(s => s.RewiredPlayerId == player.id);
        if (playerSlot == null)
            return;

        SetTeam(playerSlot, PlayerTeam.Unknown);
        controllerImages[playerSlot].ActivateImages(false);
        controllerImages.Remove(playerSlot);
        playerSlots.Remove(playerSlot);
    }

    /// <summary>
    /// Left and right move a player between red, no team and blue; a ready player stays put until
    /// the ready is cancelled.
    /// </summary>
    private void Update()
    {
        foreach (var playerSlot in playerSlots.ToList())
        {
            if (playerSlot.PlayerTeam != PlayerTeam.Unknown && playerSlot.CharacterSlot.IsReady())
                continue;

            var player = ReInput.players.GetPlayer(playerSlot.RewiredPlayerId);
            if (player.GetButtonDown((int)CONTROLS.CONTROLS_PUNCH))
                SetTeam(playerSlot, playerSlot.PlayerTeam == PlayerTeam.TeamRed ? PlayerTeam.Unknown : PlayerTeam.TeamBlue);
            else if (player.GetNegativeButtonDown((int)CONTROLS.CONTROLS_PUNCH))
                SetTeam(playerSlot, playerSlot.PlayerTeam == PlayerTeam.TeamBlue ? PlayerTeam.Unknown : PlayerTeam.TeamRed);
        }
    }

    /// <summary>
    /// Binds the player to a free character slot of the team; a full team keeps the player where it
    /// is. Leaving a team keeps the old slot as the line's end, which is then hidden.
    /// </summary>
    private void SetTeam(PlayerSlot playerSlot, PlayerTeam team)
    {
        var characterSlot = team == PlayerTeam.Unknown ? playerSlot.CharacterSlot : GetFreeCharacterSlot(team);
        if (team == playerSlot.PlayerTeam || (team != PlayerTeam.Unknown && characterSlot == null))
            return;

        if (playerSlot.PlayerTeam != PlayerTeam.Unknown)
        {
            playerSlot.CharacterSlot.CancelReady();
            playerSlot.CharacterSlot.gameObject.SetActive(false);
        }

        playerSlot.PlayerTeam = team;
        playerSlot.CharacterSlot = characterSlot;

        var player = ReInput.players.GetPlayer(playerSlot.RewiredPlayerId);
        if (team != PlayerTeam.Unknown)
        {
            // The slot grows back to full height when the line reaches it.
            characterSlot.transform.localScale = new Vector3(1f, 0f, 1f);
            characterSlot.gameObject.SetActive(true);
            characterSlot.Initialize(player, OnPlayerReady);
            characterSlot.InitializeVisuals(team);
        }

        UpdateControllerImage(playerSlot, player);
    }

    private UI_CharacterSlot GetFreeCharacterSlot(PlayerTeam team)
    {
        var characterSlots = team == PlayerTeam.TeamRed ? CharacterSlotsRed : CharacterSlotsBlue;
        return characterSlots.FirstOrDefault(c => !playerSlots.Any(s => s.PlayerTeam != PlayerTeam.Unknown && s.CharacterSlot == c));
    }

    private void UpdateControllerImage(PlayerSlot playerSlot, Player player)
    {
        var image = controllerImages[playerSlot];
        var glyph = SingletonBehaviour<RewiredControllerGlyphManager>.Instance.GetCurrentGlyphForAction(player, ControllerGlyphAction);
        var color = playerSlot.PlayerTeam == PlayerTeam.TeamRed ? TeamColorRed :
            playerSlot.PlayerTeam == PlayerTeam.TeamBlue ? TeamColorBlue : Color.white;

        // A player that never had a slot has no line to draw or hide.
        if (playerSlot.CharacterSlot == null)
        {
            image.ControllerImage.sprite = glyph;
            image.ControllerImage.color = color;
            return;
        }

        image.UpdateControllerImage(glyph, true, color, playerSlot);
    }

    /// <summary>
    /// Once every player on a team is ready, their slots go into the match settings and the arena
    /// selection opens.
    /// </summary>
    private void OnPlayerReady()
    {
        var joined = playerSlots.Where(s => s.PlayerTeam != PlayerTeam.Unknown).ToList();
        if (joined.Count == 0 || joined.Any(s => !s.CharacterSlot.IsReady()))
            return;

        foreach (var playerSlot in joined)
            playerSlot.SelectedHatIndex = playerSlot.CharacterSlot.selectedHatIndex;

        SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.PlayerSlots = joined;
        SingletonBehaviour<UI_Mainmenu>.Instance.ChangeMenu(UI_Mainmenu.MenuType.SelectArenaMenu);
    }
}
