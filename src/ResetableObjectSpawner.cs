using UltimateReplay;
using UnityEngine;

/// <summary>
/// Base for spawners that bring one object back at the start of every round. RespawnObject cleans
/// up, instantiates the prefab when there is no instance yet, and initializes the instance at the
/// spawner's pose, tracked by the camera and recorded for replays.
/// </summary>
public abstract class ResetableObjectSpawner : MonoBehaviour
{
    public GameObject ResetableObjectPrefab;

    /// <summary>
    /// The prefab the instance was made from. When the pick changes (BallOption.RandomEachRound),
    /// RespawnObject replaces the instance.
    /// </summary>
    protected GameObject spawnedFromPrefab;

    public GameObject SpawnedObjectInstance { get; protected set; }

    protected virtual void Awake()
    {
        ReplayManager.RegisterReplayPrefab(GetResetableObjectPrefab());
        MatchLogic.OnMatchStateChange += OnMatchStateChange;
    }

    protected virtual void OnDestroy()
    {
        MatchLogic.OnMatchStateChange -= OnMatchStateChange;
    }

    /// <summary>
    /// Every round, and the return after a goal, starts with Warmup.
    /// </summary>
    public virtual void OnMatchStateChange(MatchLogic.MatchState newState)
    {
        if (newState == MatchLogic.MatchState.Warmup)
        {
            RespawnObject();
        }
    }

    protected virtual GameObject GetResetableObjectPrefab()
    {
        return ResetableObjectPrefab;
    }

    public virtual void RespawnObject()
    {
        Cleanup();

        var prefab = GetResetableObjectPrefab();
        if (SpawnedObjectInstance != null && prefab != spawnedFromPrefab)
        {
            DestroySpawnedObject();
        }

        if (SpawnedObjectInstance == null)
        {
            Spawn(prefab);
        }

        InitializeObject(SpawnedObjectInstance);
    }

    protected void InstantiateSpawnedObjectIfNeeded()
    {
        if (SpawnedObjectInstance == null)
        {
            Spawn(GetResetableObjectPrefab());
        }
    }

    /// <summary>
    /// Puts the instance at the spawner's pose, stopped and active, and adds it to the camera
    /// targets and the replay scenes.
    /// </summary>
    protected virtual void InitializeObject(GameObject objectInstance)
    {
        objectInstance.transform.position = transform.position;
        objectInstance.transform.rotation = transform.rotation;
        objectInstance.SetActive(true);

        var body = objectInstance.GetComponentInChildren<Rigidbody2D>();
        if (body != null)
        {
            body.velocity = Vector2.zero;
            body.angularVelocity = 0f;
        }

        var cameraManager = SingletonBehaviour<CameraManager>.Instance;
        if (cameraManager != null)
        {
            if (!cameraManager.Targets.Contains(objectInstance.transform))
            {
                cameraManager.Targets.Add(objectInstance.transform);
            }

            if (body != null && !cameraManager.PredictedTargets.Contains(body))
            {
                cameraManager.PredictedTargets.Add(body);
            }
        }

        var replayObject = objectInstance.GetComponent<ReplayObject>();
        if (replayObject != null && SingletonBehaviour<MatchLogic>.Instance != null)
        {
            SingletonBehaviour<MatchLogic>.Instance.AddOrRemoveReplayObject(replayObject);
        }
    }

    /// <summary>
    /// Takes the instance off the camera targets. The instance itself stays, because overrides use
    /// it after calling this.
    /// </summary>
    protected virtual void Cleanup()
    {
        if (SpawnedObjectInstance == null || SingletonBehaviour<CameraManager>.Instance == null)
        {
            return;
        }

        SingletonBehaviour<CameraManager>.Instance.RemoveFromAllTargets(SpawnedObjectInstance.transform,
            SpawnedObjectInstance.GetComponentInChildren<Rigidbody2D>());
    }

    private void Spawn(GameObject prefab)
    {
        spawnedFromPrefab = prefab;
        SpawnedObjectInstance = Instantiate(prefab, transform.position, transform.rotation);
    }

    private void DestroySpawnedObject()
    {
        var replayObject = SpawnedObjectInstance.GetComponent<ReplayObject>();
        if (replayObject != null && SingletonBehaviour<MatchLogic>.Instance != null)
        {
            SingletonBehaviour<MatchLogic>.Instance.AddOrRemoveReplayObject(replayObject, true);
        }

        Destroy(SpawnedObjectInstance);
        SpawnedObjectInstance = null;
    }
}
