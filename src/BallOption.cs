/// <summary>
/// The ball chosen for a match. Values below Random index BallObjectSpawner.BallPrefabs and
/// UI_BallSelectionButton.BallOptionSprites; values 2, 3 and 4 are balls with no name in the code.
/// Random resolves once per match, RandomEachRound picks afresh on every respawn.
/// </summary>
public enum BallOption
{
    Soccer = 0,
    Baseball = 1,
    Pumpkin = 5,
    Random = 6,
    RandomEachRound = 7
}
