/*
 * Tracks which Rewired players are active from whether they hold a joystick or keyboard, and
 * raises static events when players activate or deactivate. Awake subscribes to Rewired's
 * controller connect and disconnect events and OnDestroy unsubscribes; Start activates each player
 * not yet playing that already has a controller. After each change ActivePlayers is rebuilt from
 * isPlaying, and a disconnect during an unpaused match pauses the game through UI_Ingame.
 */
using System;
using System.Linq;
using Rewired;
using Rewired.Data;
using UnityEngine;

public class PlayerControllerActivityManager : SingletonBehaviour<PlayerControllerActivityManager>
{
    public System.Collections.Generic.List<Player> ActivePlayers { get; private set; }

    public static event Action<Player> PlayerActivatedEvent;

    public static event Action<Player> PlayerDeactivatedEvent;

    private void Awake()
    {
        base.Awake();
        ReInput.ControllerConnectedEvent += OnControllerConnected;
        ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
    }

    private void Start()
    {
        foreach (var player in ReInput.players.Players)
        {
            if (player.isPlaying)
            {
                // Players already playing are skipped, so Start raises no second activation event
                // for them.
                continue;
            }

            if (player.controllers.Joysticks.ToList().Count <= 0 && !player.controllers.hasKeyboard)
            {
                continue;
            }

            player.isPlaying = true;
            PlayerActivatedEvent?.Invoke(player);
            Debug.Log("Activated Player " + player.name);
        }

        // ActivePlayers stays null until this line, so the disconnect handler's Contains needs
        // Start to have run.
        ActivePlayers = ReInput.players.GetPlayers().Where(p => p.isPlaying).ToList();
    }

    private void OnDestroy()
    {
        ReInput.ControllerConnectedEvent -= OnControllerConnected;
        ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
    }

    private void OnControllerConnected(ControllerStatusChangedEventArgs eventArgs)
    {
        // The first player whose controller set holds the connected controller is activated; if no
        // player holds it, nothing happens.
        var player = ReInput.players.GetPlayers()
            .FirstOrDefault(p => p.controllers.ContainsController(eventArgs.controllerType, eventArgs.controllerId));
        if (player == null)
        {
            return;
        }

        // There is no isPlaying check here, so an already-active player gets the activation event
        // again.
        player.isPlaying = true;

        ActivePlayers = ReInput.players.GetPlayers().Where(p => p.isPlaying).ToList();
        PlayerActivatedEvent?.Invoke(player);
        Debug.Log("Activated Player " + player.name);
    }

    private void OnControllerDisconnected(ControllerStatusChangedEventArgs eventArgs)
    {
        foreach (var player in ReInput.players.Players)
        {
            // Only a player that is playing and now has neither a joystick nor a keyboard is
            // deactivated.
            if (!player.isPlaying || player.controllers.Joysticks.ToList().Count > 0 || player.controllers.hasKeyboard)
            {
                continue;
            }

            player.isPlaying = false;

            if (ActivePlayers.Contains(player))
            {
                ActivePlayers.Remove(player);
            }

            PlayerDeactivatedEvent?.Invoke(player);
            Debug.Log("Deactivated Player " + player.name);
        }

        ActivePlayers = ReInput.players.GetPlayers().Where(p => p.isPlaying).ToList();
        if (SingletonBehaviour<MatchLogic>.Instance == null)
        {
            return;
        }

        if (SingletonBehaviour<UI_Ingame>.Instance == null)
        {
            return;
        }

        // TogglePauseGame would unpause a paused match, so it is called only when not paused, on
        // behalf of player 0.
        if (!SingletonBehaviour<MatchLogic>.Instance.Paused)
        {
            SingletonBehaviour<UI_Ingame>.Instance.TogglePauseGame(ReInput.players.GetPlayer(0));
        }
    }
}
