/*
 * Spawns a ball according to the cached match settings and, when more than one ball is requested,
 * copies its own spawner to drop the others. The prefab comes from the settings' BallOption, which
 * is read in OnEnable. InitializeObject resets the new ball, scales it by BallSize relative to the
 * spawner, and sets its gravity from GravityScale. A spawner that is not a copy, running while
 * ExtraInstances is still empty, starts one delayed coroutine per extra ball; each coroutine
 * copies the spawner, registers the copy in that static list and respawns it. Cleanup and
 * RespawnObject called on a spawner outside the list repeat the call on every registered copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

public class BallObjectSpawner : ResetableObjectSpawner
{
    /// <summary>
    /// Shared by all spawners and holds every copy made by InstantiateDelayed. While it has
    /// entries, InitializeObject makes no more copies, and any spawner not in it acts as the
    /// original that forwards Cleanup and RespawnObject.
    /// </summary>
    internal static readonly List<BallObjectSpawner> ExtraInstances = new List<BallObjectSpawner>();

    /// <summary>
    /// Indexed by the BallOption value cast to int for options ordered below Random, and by a
    /// number from FairRandom.Range(0, 5) for the other options.
    /// </summary>
    public GameObject[] BallPrefabs;
    private BallOption selectedBallOption;

    /// <summary>
    /// Set on each copy right after it is instantiated, so the copy's InitializeObject skips the
    /// extra-ball step and a copy never spawns further copies.
    /// </summary>
    private bool cloned;

    private void OnEnable()
    {
        selectedBallOption = SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.BallOption;
    }

    protected override GameObject GetResetableObjectPrefab()
    {
        // Options ordered below Random map straight to a prefab index.
        if (selectedBallOption < BallOption.Random)
            return BallPrefabs[(int) selectedBallOption];

        if (selectedBallOption == BallOption.Random)
        {
            // The drawn value is stored, so later spawns from this spawner reuse it until OnEnable
            // reads the settings again.
            selectedBallOption = (BallOption) Utils.FairRandom.Range(0, 5);
            return BallPrefabs[(int) selectedBallOption];
        }

        // Options ordered after Random draw a fresh index on every spawn and store nothing.
        return BallPrefabs[Utils.FairRandom.Range(0, 5)];
    }
    public void DropBall()
    {
        // Acts only on this spawner's current ball, not on the balls of the copies.
        SpawnedObjectInstance.GetComponent<Baseball>().OnWarmupTimerChange(0);
    }

    protected override void InitializeObject(GameObject objectInstance)
    {
        base.InitializeObject(objectInstance);

        objectInstance.GetComponent<PenetrationPreventor>().Reset();
        objectInstance.GetComponent<Baseball>().Trail.Clear();

        var size = SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.BallSize;
        Transform ballTransform = objectInstance.transform;
        float scaleFactor;
        // The scale is relative to the spawner's own localScale, so a spawner at scale 2 with
        // BallSize.Twice gives a ball at scale 3. The enum names are not the multipliers: Twice
        // gives 1.5 and Thrice gives 2.
        switch (size)
        {
            case BallSize.Default:
                scaleFactor = 1f;
                break;
            case BallSize.Twice:
                scaleFactor = 1.5f;
                break;
            case BallSize.Thrice:
                scaleFactor = 2f;
                break;
            case BallSize.Half:
                scaleFactor = 0.5f;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        ballTransform.localScale = transform.localScale * scaleFactor;
        ballTransform.GetComponent<ScaleByVelocity>().Initialize(ballTransform.localScale, scaleFactor);

        Rigidbody2D rb = objectInstance.GetComponentInChildren<Rigidbody2D>();
        var gravity = SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.GravityScale;
        // Multiplies the prefab's gravityScale, so the factor never compounds; Default keeps it.
        rb.gravityScale = spawnedFromPrefab.GetComponentInChildren<Rigidbody2D>(true).gravityScale;
        switch (gravity)
        {
            case GravityScale.Twice:
                rb.gravityScale = rb.gravityScale * 2;
                break;
            case GravityScale.Half:
                rb.gravityScale = rb.gravityScale * 0.5f;
                break;
            case GravityScale.Quarter:
                rb.gravityScale = rb.gravityScale * 0.25f;
                break;
            case GravityScale.Default:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        if (cloned)
            return;
        int ballNumber = (int)SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.NumberOfBalls;
        if (ballNumber <= 1)
            return;
        // Only the first spawn of the original adds copies; later respawns find the list filled
        // and stop here.
        if (ExtraInstances.Count > 0)
            return;
        // NumberOfBalls - 1 copies are started 0.2 s apart. For example, with 3 balls, copy 0
        // starts at 0 s and copy 1 at 0.2 s.
        for (var i = 0; i < ballNumber-1; ++i)
        {
            StartCoroutine(InstantiateDelayed(i));
        }
    }

    private IEnumerator InstantiateDelayed(int index)
    {
        yield return new WaitForSeconds(0.2f * index);
        BallObjectSpawner newBall = Instantiate(this.gameObject).GetComponent<BallObjectSpawner>();
        ExtraInstances.Add(newBall);
        var newBallPosition = gameObject.transform.position;
        // Each copy sits one unit lower per index, so copy 0 is 1 unit and copy 1 is 2 units below
        // the spawner.
        newBallPosition.y -= 1f * (index + 1);
        newBall.transform.position = newBallPosition;
        // Must be set before RespawnObject, so the copy's InitializeObject returns before the
        // extra-ball step.
        newBall.cloned = true;
        newBall.RespawnObject();
    }

    protected override void Cleanup()
    {
        base.Cleanup();
        // Nothing to freeze when no ball has been spawned yet.
        if(SpawnedObjectInstance == null)
            return;

        Baseball baseball = SpawnedObjectInstance.GetComponent<Baseball>();
        // Freezes physics and rebinds the hand animator, so the ball stays inert until it
        // respawns.
        baseball.Body.isKinematic = true;
        baseball.MasterHandAnimator.Rebind();
        // Only a spawner outside ExtraInstances forwards the call, so copies never call one
        // another back.
        if (ExtraInstances.Count > 0 && !ExtraInstances.Contains(this))
        {
            ExtraInstances.ForEach(i => i.GetComponent<BallObjectSpawner>().Cleanup());
        }
    }

    public override void RespawnObject()
    {
        base.RespawnObject();
        // Same forwarding rule as Cleanup: the original respawns every copy after itself.
        if(ExtraInstances.Count > 0 && !ExtraInstances.Contains(this))
        {
            ExtraInstances.ForEach(i => i.GetComponent<BallObjectSpawner>().RespawnObject());
        }
    }
}
