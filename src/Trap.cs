/*
 * Trap that looks along its raycast and, when the first obstacle hit lies on a trigger layer,
 * fires one projectile after a delay. State goes UNTRIGGERED, then ATTACK, then TRIGGERED, and
 * only SetUntriggered rearms it. Start turns the trap around if something blocks its shooting
 * side.
 */
using System.Collections;
using UnityEngine;

public class Trap : MonoBehaviour
{
    public enum TrapState
    {
        UNTRIGGERED,
        ATTACK,
        TRIGGERED
    }

    [SerializeField]
    TrapState state;
    public LayerMask triggerMask;
    public LayerMask obstacleMask;

    public RaycastTarget raycast;

    public Transform projectileShootPosition;
    public float projectileForce;
    public float projectileDelaySeconds;
    public GameObject projectilePrefab;

    float stateTime;

    void Awake()
    {
        this.SetUntriggered();
    }

    void Start()
    {
        Debug.DrawRay(projectileShootPosition.position, projectileShootPosition.transform.right, Color.blue, 100);
        // A blocker within 1 unit of the shoot point flips the x scale, mirroring the trap.
        var hit = Physics2D.Raycast(projectileShootPosition.position, projectileShootPosition.transform.right, 1f, obstacleMask);

        if (hit)
        {
            Debug.Log("turn because " + hit.transform.name, hit.transform);
            var scale = transform.localScale;
            scale.x = scale.x * -1;
            transform.localScale = scale;
        }
    }

    void Update()
    {
        this.stateTime += Time.deltaTime;
        // Cast with obstacleMask so a wall in front hides targets behind it; only the first hit is
        // tested against triggerMask.
        var hit = raycast.Raycast2D(obstacleMask);

        // ATTACK lasts one frame: the coroutine starts and the state moves on before any new hit
        // is checked, so one trigger gives one shot.
        if (this.state == TrapState.ATTACK)
        {
            StartCoroutine(this.ShootProjectile());
            this.SetTriggered();
            return;
        }
        
        // OR-ing the hit's layer bit into triggerMask leaves it unchanged only when that bit is
        // already set; layer 8 passes with mask 0x100 but not with 0x200.
        if (hit && (triggerMask | (1 << hit.transform.gameObject.layer)) == triggerMask)
        {
            this.SetAttack();
        }
    }

    IEnumerator ShootProjectile()
    {
        yield return new WaitForSeconds(projectileDelaySeconds);
        
        // The projectile spawns as a child of the trap and is thrown along the trap's right, turned
        // with the trap when Start mirrored it.
        var projectile = Instantiate(this.projectilePrefab, projectileShootPosition.position, Quaternion.identity, transform);
        projectile.GetComponent<PickUpable>().SetOriginalParent(transform);
        // The sign of lossyScale.x turns the throw around when the trap is mirrored.
        projectile.GetComponent<PickUpable>().Throw(transform.right * Mathf.Sign(transform.lossyScale.x) * projectileForce);
        yield return null;
    }

    public void SetUntriggered()
    {
        this.state = TrapState.UNTRIGGERED;
        this.stateTime = 0f;
    }

    public void SetAttack()
    {
        // Only an untriggered trap can attack, so repeated hits or SetAlive calls don't start
        // another shot.
        if (this.state != TrapState.UNTRIGGERED) 
        {
            return;
        }
        
        this.state = TrapState.ATTACK;
        this.stateTime = 0f;
    }

    public void SetTriggered()
    {
        this.state = TrapState.TRIGGERED;
    }

    /// <summary>
    /// Same as SetAttack, so it arms an attack only from UNTRIGGERED.
    /// </summary>
    public void SetAlive()
    {
        this.SetAttack();
    }
}
