/*
 * Keeps an on-screen marker for a player who has moved far from the main camera along x.
 * Initialize supplies the player and render texture and must run before Update does anything;
 * DeInitialize hides the marker and stops updates until the next Initialize. Each frame Update
 * maps the player into canvas space, pins the marker to one side, scales it by distance and nudges
 * it inward past nearby visible markers, taken from the pointers collected in Start.
 */
using BelbevelGames.Utils;
using UnityEngine;
using UnityEngine.UI;

public class PlayerPointer : MonoBehaviour
{
    public RawImage RawImage;
    public RectTransform RectTransform;
    public RectTransform Canvas;
    public GameObject VisibilityObject;
    public GameObject LeftArrow;
    public GameObject RightArrow;

    private PlayerLogic playerLogic;

    private Vector2 pointerOffset = new Vector2(0f, 50f);

    private Camera uiCam;
    private Camera mainCam;

    private GraphicRaycaster graphicRaycaster;
    private PlayerPointer[] allPointers;
    public bool Initialized { get; private set; }

    private void Start()
    {
        graphicRaycaster = GetComponentInParent<GraphicRaycaster>();
        allPointers = FindObjectsOfType<PlayerPointer>();
    }

    public void Initialize(PlayerLogic playerLogic, RenderTexture renderTexture)
    {
        // A second call is ignored until DeInitialize clears the flag.
        if (Initialized)
            return;

        RawImage.texture = renderTexture;
        this.playerLogic = playerLogic;

        uiCam = GetComponentInParent<Camera>();
        mainCam = Camera.main;

        Initialized = true;
    }

    public void DeInitialize()
    {
        Initialized = false;
        SetVisible(false);
    }

    private void Update()
    {
        if (!Initialized)
            return;

        Vector2 toCanvasSpace = uiCam.WorldToViewportPoint(playerLogic.transform.position);
        // Viewport 0..1 becomes a position centred on the canvas: with a 640-wide canvas, viewport
        // x 0.75 gives 0.75*640-320 = 160.
        Vector2 anchoredPos = new Vector2(toCanvasSpace.x * Canvas.sizeDelta.x - Canvas.sizeDelta.x * 0.5f, toCanvasSpace.y * Canvas.sizeDelta.y - Canvas.sizeDelta.y * 0.5f);
        anchoredPos += pointerOffset;

        float mainCamDist = mainCam.transform.position.x - playerLogic.transform.position.x;
        // The marker only shows once the player is more than 11 units from the camera along x.
        bool isVisible = Mathf.Abs(mainCamDist) > 11f;

        SetVisible(isVisible);

        if (!isVisible)
            return;

        // True when the player's x is greater than the camera's; the marker then goes to +280 and
        // shows RightArrow, otherwise to -280 with LeftArrow.
        bool isLeft = mainCamDist < 0f;

        anchoredPos.x = isLeft ? 280f : -280f;

        LeftArrow.SetActive(!isLeft);
        RightArrow.SetActive(isLeft);

        float playerDist = Mathf.Abs(mainCamDist);
        // Scale eases toward 11/distance, which stays below 1 here; at 22 units it heads for 0.5.
        RectTransform.localScale = Vector3.Lerp(RectTransform.localScale, new Vector3(11f / playerDist, 11f / playerDist, 1f), 20f * Time.deltaTime);

        // Check if there's another Marker in Close Distance

        int additionalOffset = CalculateHorizontalOffset(isLeft, anchoredPos);
        // Each pass moves the marker 65 toward the centre if another visible marker is close, so
        // four passes allow up to 260.
        anchoredPos.x += additionalOffset;

        additionalOffset = CalculateHorizontalOffset(isLeft, anchoredPos);
        anchoredPos.x += additionalOffset;

        additionalOffset = CalculateHorizontalOffset(isLeft, anchoredPos);
        anchoredPos.x += additionalOffset;

        additionalOffset = CalculateHorizontalOffset(isLeft, anchoredPos);
        anchoredPos.x += additionalOffset;

        Vector2 pointerPos = RectTransform.anchoredPosition;

        pointerPos.y = anchoredPos.y;
        // Height follows at once while x eases in at 5*deltaTime.
        pointerPos.x = Mathf.Lerp(pointerPos.x, anchoredPos.x, 5f * Time.deltaTime);

        RectTransform.anchoredPosition = pointerPos;
    }

    private void SetVisible(bool visible)
    {
        if (VisibilityObject != null)
            VisibilityObject.SetActive(visible);
    }

    private int CalculateHorizontalOffset(bool isLeft, Vector2 anchoredPos)
    {
        int horizontalOffset = 0;

        bool pointerInDistanceToAnother = false;

        foreach (var pointer in allPointers)
        {
            // Compares against other markers' current anchored positions, not their targets for
            // this frame.
            if (!pointer.IsVisible() ||
                pointer == this ||
                !MathUtils.Approximately(anchoredPos.x, pointer.RectTransform.anchoredPosition.x, 40f))
                continue;

            pointerInDistanceToAnother = true;
            break;
        }

        if (pointerInDistanceToAnother)
        {
            horizontalOffset += isLeft ? -65 : 65;
        }

        return horizontalOffset;
    }

    public bool IsVisible() => VisibilityObject.activeSelf;
}
