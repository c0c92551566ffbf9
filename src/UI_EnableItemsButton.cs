/*
 * Switches groups of objects: a click, or selection when EnableOnSelected is set, activates
 * EnabledItems and deactivates DisabledItems. After a click it can select a chosen button 0.05 s
 * later. Update clicks it on a kick press when it is marked as a back button.
 */
using System.Collections;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class UI_EnableItemsButton : UI_MenuItem
{
    public GameObject[] DisabledItems;
    public GameObject[] EnabledItems;

    public bool EnableOnSelected = true;
	public Button InitialSelectedItem;

    private Button button;
    private Player player;

    public override void Awake()
    {
        base.Awake();

        button = GetComponent<Button>();
        player = ReInput.players.GetPlayer(0);
    }

    public override void OnClickButton()
    {
        base.OnClickButton();

        // Any item already active ends the whole method, skipping the disabling loop and the
        // selection; items before it stay activated.
        foreach (var enabledItem in EnabledItems)
        {
            if (enabledItem.activeInHierarchy)
                return;

            enabledItem.SetActive(true);
        }

        // Likewise, any item already inactive ends the method before the rest and the selection.
        foreach (var disabledItem in DisabledItems)
        {
            if (!disabledItem.activeInHierarchy)
                return;

            disabledItem.SetActive(false);
        }

		if (InitialSelectedItem != null)
			InitialSelectedItem.StartCoroutine(SelectInitialItem(InitialSelectedItem));
    }

	IEnumerator SelectInitialItem(Button item)
	{
		yield return new WaitForSeconds(.05f);
		item.Select();
	}

    public override void OnButtonSelected()
    {
        if (!EnableOnSelected) return;

        foreach (var enabledItem in EnabledItems)
        {
            if (enabledItem.activeInHierarchy)
                return;

            enabledItem.SetActive(true);
        }

        foreach (var disabledItem in DisabledItems)
        {
            if (!disabledItem.activeInHierarchy)
                return;

            disabledItem.SetActive(false);
        }
    }

    protected virtual void Update()
    {
        if ((BackButton && player.GetButtonDown((int)CONTROLS.CONTROLS_KICK)))
        {
            button?.animator?.SetTrigger("Pressed");
            button?.onClick?.Invoke();
        }
    }
}
