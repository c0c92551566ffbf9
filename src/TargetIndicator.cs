/*
 * Lets a player step a kick angle through four fixed angles, each paired with the kick direction
 * exposed as KickDirection. ChangeAngle is fed the up and down input state, shows the widget and
 * restarts its show timer; Update rotates the widget toward the angle and fires the Hide trigger
 * once that timer runs out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TargetIndicator : MonoBehaviour
{
    /// <summary>
    /// Ordered from steepest up to steepest down, so a lower index means a higher angle.
    /// </summary>
    private readonly Dictionary<float, Vector2> AllowedAnglesWithKickDirection = new Dictionary<float, Vector2>()
    {
        { 45f, new Vector2(1f, 1f) },
        { 22.5f, new Vector2(1f, 0.75f) },
        { -22.5f, new Vector2(1f, -0.25f) },
        { -45f, new Vector2(1f, -0.5f) },
    };

    private Animator animator;

    public float ChangeAngleHeldDelay;

    private int currentAngleDictIndex;

    private float heldAngleTime;

    public Vector2 KickDirection { get; private set; }
    private float KickAngle { get; set; }

    public float WidgetMaxShowTime;

    private float widgetShowTime;

    private void Awake()
    {
        KickAngle = 0f;
        // Starts on the second entry, 22.5 degrees with direction (1, 0.75).
        currentAngleDictIndex = 1;

        KickAngle = AllowedAnglesWithKickDirection.Keys.ToList()[currentAngleDictIndex];
        KickDirection = AllowedAnglesWithKickDirection.Values.ToList()[currentAngleDictIndex];

        animator = GetComponent<Animator>();
    }

    public void ChangeAngle(bool up, bool down)
    {
        if (!up && !down)
        {
            // Releasing both inputs clears the hold timer so the next press acts at once.
            heldAngleTime = 0f;
            return;
        }

        animator.SetTrigger("Show");
        widgetShowTime = WidgetMaxShowTime;

        if (up)
        {
            // Held input repeats: from 0 the first frame steps right away, then once every
            // ChangeAngleHeldDelay seconds.
            heldAngleTime -= Time.deltaTime;
            if (heldAngleTime > 0f)
                return;

            currentAngleDictIndex--;
            // Clamped at both ends, not wrapped.
            if (currentAngleDictIndex < 0)
                currentAngleDictIndex = 0;

            heldAngleTime = ChangeAngleHeldDelay;
        }
        else if (down)
        {
            heldAngleTime -= Time.deltaTime;
            if (heldAngleTime > 0f)
                return;

            currentAngleDictIndex++;
            if (currentAngleDictIndex >= AllowedAnglesWithKickDirection.Count)
                currentAngleDictIndex = AllowedAnglesWithKickDirection.Count - 1;

            heldAngleTime = ChangeAngleHeldDelay;
        }

        KickAngle = AllowedAnglesWithKickDirection.Keys.ToList()[currentAngleDictIndex];
        KickDirection = AllowedAnglesWithKickDirection.Values.ToList()[currentAngleDictIndex];
    }

    private void Update()
    {
        widgetShowTime -= Time.deltaTime;
        if (widgetShowTime <= 0f)
        {
            // Keeps firing each frame while the timer is out, and the rotation stops following the
            // angle.
            animator.SetTrigger("Hide");
            return;
        }

        transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(0, 0, KickAngle), 10f * Time.deltaTime);
    }
}
