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
}
