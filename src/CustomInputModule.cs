/*
 * Sends only update, move and submit events to the selected object, in that order, skipping the
 * rest once one reports it was used.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomInputModule : StandaloneInputModule
{
	public override void Process()
	{
		var changedSelect = SendUpdateEventToSelectedObject();
		if (eventSystem.sendNavigationEvents)
		{
			if (!changedSelect)
			{
				changedSelect |= SendMoveEventToSelectedObject();
			}
			if (!changedSelect)
			{
				SendSubmitEventToSelectedObject();
			}
		}
	}
}
