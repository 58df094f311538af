// The Tower scene: the game's frame only: the controller with its field and drag input, the
// scoreboard (state and clock), save and exit.
using UnityEngine;

namespace Play
{
    public static class TowerScene
    {
        public static readonly string SceneName = "Tower";

        public static void Build()
        {
            Kit.Add<TimeModelUpdater>("Time Model");
            Kit.Camera(new Vector3(0f, 0f, -10f));
            Kit.Add<TowerField>("Field");

            RectTransform hud = Kit.Canvas("HUD");
            TowerScoreboard scoreboard = Kit.Add<TowerScoreboard>(hud.gameObject);
            scoreboard.stateLabel = Kit.Text("State", hud, "", new Vector2(300f, 880f));
            scoreboard.gameClock = Kit.Text("Clock", hud, "", new Vector2(-300f, 880f));

            TowerGameController game = Kit.Add<TowerGameController>("Game");
            game.scoreboard = scoreboard;

            Kit.Button("Save", hud, game.saveGame, new Vector2(-250f, -860f));
            Kit.Button("Exit", hud, game.exitGame, new Vector2(250f, -860f));

            Kit.Transition(hud);
        }
    }
}
