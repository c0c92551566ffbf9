// Unity's project settings for the game: the layer table and the Rewired input actions, players, keyboard maps and
// the gamepad's template.
using Rewired;
using UnityEngine;

namespace Example
{
    public static class ProjectSettings
    {
        public static readonly string[] Layers =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Player Immune",
            "Player_1", "Player_2", "Player_3", "Player_4", "Floor", "Baseball", "LevelLimits", "EnemyHead",
            "EnemyDamageArea", "EnemyAwakeRadius", "EnemyAttackRadius", "OneWayPlatform"
        };

        // The action ids the game's enums (ButtonsMap, CONTROLS, PlayerAction) and literal ids 10-13 stand for.
        private static readonly string[] Actions =
        {
            "Horizontal", "Vertical", "Jump", "Kick", "Block", "TargetUp", "TargetDown", "Pause", "UIHorizontal",
            "UIVertical", "UISubmit", "UICancel", "UIRight", "UILeft", "PickUp", "Bomb"
        };

        private static readonly KeyCode[,] Keys =
        {
            // Player 0, Player 1: positive key then negative key for axes.
            { KeyCode.D, KeyCode.A, KeyCode.RightArrow, KeyCode.LeftArrow },
            { KeyCode.W, KeyCode.S, KeyCode.UpArrow, KeyCode.DownArrow },
            { KeyCode.Space, KeyCode.None, KeyCode.Return, KeyCode.None },
            { KeyCode.F, KeyCode.None, KeyCode.K, KeyCode.None },
            { KeyCode.G, KeyCode.None, KeyCode.L, KeyCode.None },
            { KeyCode.R, KeyCode.None, KeyCode.O, KeyCode.None },
            { KeyCode.V, KeyCode.None, KeyCode.Period, KeyCode.None },
            { KeyCode.Escape, KeyCode.None, KeyCode.P, KeyCode.None },
            { KeyCode.D, KeyCode.A, KeyCode.RightArrow, KeyCode.LeftArrow },
            { KeyCode.W, KeyCode.S, KeyCode.UpArrow, KeyCode.DownArrow },
            { KeyCode.Space, KeyCode.None, KeyCode.Return, KeyCode.None },
            { KeyCode.Backspace, KeyCode.None, KeyCode.M, KeyCode.None },
            // UIRight and UILeft pick hats on the team-selection menu, where UIHorizontal moves between the teams.
            { KeyCode.E, KeyCode.None, KeyCode.I, KeyCode.None },
            { KeyCode.Q, KeyCode.None, KeyCode.U, KeyCode.None },
            { KeyCode.C, KeyCode.None, KeyCode.J, KeyCode.None },
            { KeyCode.B, KeyCode.None, KeyCode.N, KeyCode.None }
        };

        public static void Apply()
        {
            LayerMask.HostSetLayers(Layers);
            // Physics 2D layer matrix: only bodies meet the level limits; the kick trigger meets the ball's kick collider only.
            for (var layer = 0; layer < 32; layer++)
            {
                if (layer != LayerMask.NameToLayer("Player") && layer != LayerMask.NameToLayer("Player Immune") && layer != LayerMask.NameToLayer("Baseball"))
                {
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("LevelLimits"), layer);
                }
            }

            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Raycast"), LayerMask.NameToLayer("Baseball"));
            for (var id = 0; id < Actions.Length; id++)
            {
                ReInput.HostAddAction(id, Actions[id], Actions[id]);
            }

            for (var player = 0; player < 2; player++)
            {
                ReInput.HostAddPlayer(player, "Player" + player, true);
                for (var action = 0; action < Actions.Length; action++)
                {
                    ReInput.HostMapKey(player, Keys[action, player * 2], action);
                    if (Keys[action, player * 2 + 1] != KeyCode.None)
                    {
                        ReInput.HostMapKey(player, Keys[action, player * 2 + 1], action, false);
                    }
                }
            }

            // The gamepad implements the gamepad template: its elements 0-3 are the template's elements 0-3.
            ReInput.HostAddTemplate(Scenes.GamepadGuid, Scenes.GamepadTemplateGuid,
                (0, 0, AxisRange.Full), (1, 1, AxisRange.Full), (2, 2, AxisRange.Full), (3, 3, AxisRange.Full));
        }
    }
}
