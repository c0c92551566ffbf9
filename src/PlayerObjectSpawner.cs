/*
 * Respawns a player object for one team. On a respawn it claims a free player slot of its team,
 * creating red and blue defaults when there are none, sets the hat and starts an animation delayed
 * by its registration order. RespawnObjectAnimationEvent then creates or reuses the instance, and
 * InitializeObject applies the slot's input id, team, sprites and gravity setting. MatchLogic
 * registers the spawner in Start and notifies it of each state change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UltimateReplay;
using UnityEngine;

public class PlayerObjectSpawner : ResetableObjectSpawner
{
    public int SpawnPriorityFromSpawnerTile { get; set;}
    public UI_SelectTeamMenu.PlayerTeam PlayerTeam;
    public SpriteRenderer HatSpriteRenderer;
    public Sprite[] HatSprites;
    
    private static readonly int Default = Animator.StringToHash("Default");
    private Animator animator;
    /// <summary>
    /// Set in Start from MatchLogic's registration count; it is 0 for a duplicate registration.
    /// </summary>
    private int registeredSpawnerIndex = 0;
    /// <summary>
    /// Once set, every later respawn returns at once.
    /// </summary>
    private bool disabled = false;
    /// <summary>
    /// Claimed on the first successful respawn and kept; later respawns reuse it even after
    /// SetState clears the slots' Initialized flags.
    /// </summary>
    private UI_SelectTeamMenu.PlayerSlot playerSlot;
    
    protected override void Awake()
    {
        // The spawned prefab is registered with the replay system so that playback can create it.
        ReplayManager.RegisterReplayPrefab(GetResetableObjectPrefab());
        animator = GetComponent<Animator>();
    }

    protected override void OnDestroy()
    {
        
    }
    
    private void Start()
    {
        registeredSpawnerIndex = SingletonBehaviour<MatchLogic>.Instance.RegisterPlayerObjectSpawner(this);
    }

    public override void RespawnObject()
    {
        if (disabled)
        {
            return;
        }
        Cleanup();
        //If no player slots are found, create some default slots
        if (SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.PlayerSlots.Count <= 0)
        {
            var hackedPlayerSlots = new List<UI_SelectTeamMenu.PlayerSlot>();
            Debug.Log("Substituting with sensible defaults: Red is P1, Blue is P2");
            hackedPlayerSlots.Add(new UI_SelectTeamMenu.PlayerSlot{PlayerTeam = UI_SelectTeamMenu.PlayerTeam.TeamRed, RewiredPlayerId = 0});
            hackedPlayerSlots.Add(new UI_SelectTeamMenu.PlayerSlot{PlayerTeam = UI_SelectTeamMenu.PlayerTeam.TeamBlue, RewiredPlayerId = 1});
            SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.PlayerSlots = hackedPlayerSlots;
        }
        
        if (playerSlot == null)
        {
            // Takes the first unclaimed slot of this team and marks it claimed, so a second
            // spawner for the same team gets a different slot. With no free slot, the spawner
            // disables itself.
            playerSlot = SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.PlayerSlots
                .Find(ps => ps.PlayerTeam == PlayerTeam && !ps.Initialized);

            if (playerSlot == null)
            {
                Debug.Log("Could not find a player slot for team: " + PlayerTeam);
                disabled = true;
                return;
            }
            else
            {
                playerSlot.Initialized = true;
            }
        }

        HatSpriteRenderer.sprite = HatSprites[playerSlot.SelectedHatIndex];
        StartCoroutine(StartRespawnAnimation());
    }

    private IEnumerator StartRespawnAnimation()
    {
        // The delay grows with registration order: index 3 waits 0.3 seconds.
        yield return new WaitForSeconds(0.1f*registeredSpawnerIndex);
        animator.SetTrigger(Default);
    }

    public void RespawnObjectAnimationEvent()
    {
        InstantiateSpawnedObjectIfNeeded();
        InitializeObject(SpawnedObjectInstance);
    }

    protected override void InitializeObject(GameObject objectInstance)
    {
        base.InitializeObject(objectInstance);
        var playerLogic = objectInstance.GetComponentInChildren<PlayerLogic>();
        playerLogic.RewiredPlayerId = playerSlot.RewiredPlayerId;
        playerLogic.PlayerIndicatorImage.sprite = FindPlayerIndicatorSprite(playerLogic, playerSlot.RewiredPlayerId);
        playerLogic.PlayerTeam = playerSlot.PlayerTeam;
        playerLogic.HatSprite = HatSprites[playerSlot.SelectedHatIndex];
        playerLogic.InitializeRewiredAndSprites();
        // Gravity is read again from the prefab before scaling, so repeated respawns do not
        // compound: prefab gravity 10 with Twice gives 20 every time. Each scaled case falls
        // through to Default, which revives the player, and any other value throws.
        playerLogic.gravity = spawnedFromPrefab.GetComponentInChildren<PlayerLogic>(true).gravity;
        switch (SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.GravityScale)
        {
            case GravityScale.Twice:
                playerLogic.gravity = playerLogic.gravity * 2f;
                goto case GravityScale.Default;
            case GravityScale.Half:
                playerLogic.gravity = playerLogic.gravity * 0.5f;
                goto case GravityScale.Default;
            case GravityScale.Quarter:
                playerLogic.gravity = playerLogic.gravity * 0.25f;
                goto case GravityScale.Default;
            default:
                throw new ArgumentOutOfRangeException();
            case GravityScale.Default:
                playerLogic.state = PlayerLogic.PlayerState.ALIVE;
                playerLogic.GetComponent<Rigidbody2D>().simulated = true;
                playerLogic._controller.velocity = Vector2.zero;
                SpawnedObjectInstance.GetComponent<PenetrationPreventor>().Reset();
                break;
        }
    }

    private Sprite FindPlayerIndicatorSprite(PlayerLogic playerLogic, int rewiredPlayerId)
    {
        switch (PlayerTeam)
        {
            case UI_SelectTeamMenu.PlayerTeam.TeamRed:
                // The indicator arrays are indexed by input id, so a slot's id must fall within
                // them; teams other than red and blue get no sprite.
                return playerLogic.IndicatorsRed[rewiredPlayerId];
            case UI_SelectTeamMenu.PlayerTeam.TeamBlue:
                return playerLogic.IndicatorsBlue[rewiredPlayerId];
            default:
                return null;
        }
    }

    protected override void Cleanup()
    {
        base.Cleanup();
        // The animator is rebound only when a spawned instance exists.
        if (SpawnedObjectInstance == null)
        {
            return;
        }

        animator.Rebind();
    }
}
