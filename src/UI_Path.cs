/*
 * Draws an animated right-angled connector between two points, with one LineRenderer per segment
 * and all three in the same colour.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_Path : MonoBehaviour
{
    public LineRenderer LineRenderer;
    public LineRenderer LineRenderer2;
    public LineRenderer LineRenderer3;

    public void DrawLine(Vector3 pointA, Vector3 pointB, Color color, bool activate, System.Action callback)
    {
        LineRenderer.enabled = activate;
        LineRenderer2.enabled = activate;
        LineRenderer3.enabled = activate;

        // Deactivating clears all points and returns at once, without invoking callback.
        if (!activate)
        {
            LineRenderer.positionCount = 0;
            LineRenderer2.positionCount = 0;
            LineRenderer3.positionCount = 0;
            return;
        }

        // Each renderer holds exactly one segment, so it needs two positions.
        LineRenderer.positionCount = 2;
        LineRenderer.startColor = color;
        LineRenderer.endColor = color;

        LineRenderer2.positionCount = 2;
        LineRenderer2.startColor = color;
        LineRenderer2.endColor = color;

        LineRenderer3.positionCount = 2;
        LineRenderer3.startColor = color;
        LineRenderer3.endColor = color;

        var firstPoint = pointA;
        // Example: A (0,0,0) and B (4,2,0) give corners (2,0,0) and (2,2,0). The path runs across
        // to halfway in x, then to B's y and z, then across to B.
        var secondPoint = new Vector3(pointA.x + (pointB.x - pointA.x) / 2.0f, pointA.y, pointA.z);
        var thirdPoint = new Vector3(secondPoint.x, pointB.y, pointB.z);
        var fourthPoint = pointB;

        var lerpedPoint2 = new Vector3();
        lerpedPoint2.x = firstPoint.x;
        lerpedPoint2.y = firstPoint.y;
        lerpedPoint2.z = firstPoint.z;

        // Each segment grows linearly over 0.05s and starts the next one in OnComplete, so the
        // whole path takes 0.15s before callback runs.
        DOTween.To(() => lerpedPoint2, x => { lerpedPoint2 = x; }, secondPoint, 0.05f).SetEase(Ease.Linear).OnUpdate(() =>
        {
            // Both ends are rewritten on every update, so the first segment is drawn from A to the
            // moving end point.
            LineRenderer.SetPosition(0, pointA);
            LineRenderer.SetPosition(1, lerpedPoint2);
        }).OnComplete(() =>
        {
            var lerpedPoint3 = new Vector3();
            lerpedPoint3.x = secondPoint.x;
            lerpedPoint3.y = secondPoint.y;
            lerpedPoint3.z = secondPoint.z;

            DOTween.To(() => lerpedPoint3, x => { lerpedPoint3 = x; }, thirdPoint, 0.05f).SetEase(Ease.Linear).OnUpdate(() =>
            {
                LineRenderer2.SetPosition(0, secondPoint);
                LineRenderer2.SetPosition(1, lerpedPoint3);
            }).OnComplete(() =>
            {
                var lerpedPoint4 = new Vector3();
                lerpedPoint4.x = thirdPoint.x;
                lerpedPoint4.y = thirdPoint.y;
                lerpedPoint4.z = thirdPoint.z;

                DOTween.To(() => lerpedPoint4, x => { lerpedPoint4 = x; }, fourthPoint, 0.05f).SetEase(Ease.Linear).OnUpdate(() =>
                {
                    LineRenderer3.SetPosition(0, thirdPoint);
                    LineRenderer3.SetPosition(1, lerpedPoint4);
                }).OnComplete(() =>
                {
                    callback?.Invoke();
                });
            });
        });
    }
}
